/*
 * Declares starting an Action through an exchangeable runner.
 */
using System;

namespace ElvoNex.Implementationen
{
    public interface ITaskRunner
    {
        void Start(Action taskAction);
    }
}
