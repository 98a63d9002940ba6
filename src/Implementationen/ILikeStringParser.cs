/*
 * Declares one String to String transformation named Execute.
 */
using System;

namespace Implementationen
{
    public interface ILikeStringParser
    {
        String Execute(String input);
    }
}
