/*
 * Two ways to run an action: TaskRunnerAsync starts a new Task without waiting, while
 * TaskRunnerDirekt runs it inline before returning.
 */
using System;
using System.Threading.Tasks;

namespace ElvoNex.Implementationen
{
   public class TaskRunnerAsync : ITaskRunner
    {
        public void Start(Action taskAction)
        {
            var _UpdateTask = new Task(taskAction);
            _UpdateTask.Start();
        }
     }

    public class TaskRunnerDirekt : ITaskRunner
    {
        public void Start(Action taskAction)
        {
            taskAction.Invoke();
        }
    }

}
