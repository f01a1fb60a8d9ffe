// Part of the plug-in stand-ins in stubs/: the work they hand to a later frame, as the real
// plug-ins answer from the device a frame or more after the call. host/ runs it in its frame loop.
using System;
using System.Collections.Generic;

internal static class Later
{
    static readonly List<Action> queue = new List<Action>();

    internal static void Run(Action work)
    {
        lock (queue) queue.Add(work);
    }

    /// <summary>Runs what was queued before this call; work queued meanwhile waits a frame.</summary>
    internal static void RunDue()
    {
        List<Action> due;
        lock (queue)
        {
            due = new List<Action>(queue);
            queue.Clear();
        }
        foreach (Action work in due) work();
    }
}
