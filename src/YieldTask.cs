/*
 * Lets a coroutine wait on a Task until it completes, faults or is canceled.
 */
using System.Threading.Tasks;
using UnityEngine;

public class YieldTask : CustomYieldInstruction
{
    public YieldTask(Task task)
    {
        Task = task;
    }

    public override bool keepWaiting
    {
        get { return !Task.IsCompleted; }
    }

    public Task Task { get; }
}
