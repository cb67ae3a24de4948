/*
 * Exercises the BlueBerry task framework through small task subclasses: a thread-backed worker
 * that counts its steps and obeys pause and cancel, a loop task that finishes after a set number
 * of loops and can ask for a resource lock when starting, and an empty composite. Most tests drive
 * the shared singleton task manager with Execute(0), so each test that adds tasks or hint
 * registrations takes them out again in a finally block. Waits on the worker thread are capped at
 * five seconds, so a hang fails the test instead of stalling the run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Brimeto.SCS900.BlueBerryTask;
using Xunit;

namespace SCS900Map.Tests
{
    public class BlueBerryTests
    {
        private class WorkerTask : BlueBerryThreadOnceTask
        {
            /// <summary>
            /// Iterations of -1 means the worker runs until it is cancelled; Count is bumped with
            /// Interlocked because the test thread reads it while the worker writes it.
            /// </summary>
            public int Iterations = -1, Count, Stopped;
            public volatile bool Ended;

            /// <summary>
            /// Checks for commands before every step, so a pause or cancel takes effect within
            /// about one millisecond of sleep.
            /// </summary>
            protected override void ThreadExecute()
            {
                try
                {
                    for (int i = 0; Iterations < 0 || i < Iterations; i++)
                    {
                        // While paused, the thread blocks in ThreadWaitForResume, which also
                        // reports a cancel made during the pause; that is the path the first test
                        // takes.
                        ThreadGetCommands(out bool bCancel, out bool bPause);
                        if (bPause)
                            ThreadWaitForResume(out bCancel);
                        if (bCancel)
                            return;
                        Interlocked.Increment(ref Count);
                        Thread.Sleep(1);
                    }
                }
                finally
                {
                    // Set in finally so the test can see that the thread body has exited, whether
                    // it ran out of iterations or returned on cancel.
                    Ended = true;
                }
            }

            public override void OnStopped() { Stopped++; }
        }

        private class LoopTask : BlueBerryLoopTask
        {
            public int Limit = 3, Loops, Stopped;
            public TasksOnBlueBerryResource.ResourceLockType? LockType;
            public List<int> Hints = new List<int>();

            /// <summary>
            /// Returns true on the call that brings Loops up to Limit, so with the default of 3 the
            /// third call finishes the task.
            /// </summary>
            public override bool ExecuteLoop() { return ++Loops >= Limit; }
            public override void OnStopped() { Stopped++; }
            public override void OnHint(BlueBerryHint hint) { Hints.Add(hint.Hint); }

            public override void OnStarting()
            {
                // The lock is requested as the task starts, which is what holds a writer back in
                // WriteLockWaitsForReadersAndKeepsThemWaiting.
                if (LockType.HasValue)
                    Locks.SetPermanentLockRequest(-4711, LockType.Value);
            }
        }

        private class Composite : BlueBerryCompositeTask
        {
        }

        private static readonly BlueBerryTaskManager Manager = BlueBerryTaskManager.GetInstance();

        private static void Within5s(Action action)
        {
            // Runs the possibly blocking call on a pool thread; Wait returns false after 5000 ms,
            // which fails the assertion instead of hanging the test.
            Assert.True(System.Threading.Tasks.Task.Run(action).Wait(5000));
        }

        [Fact]
        public void ThreadOnceTaskPausesResumesAndIsCancelledWhilePaused()
        {
            WorkerTask task = new WorkerTask();
            task.Start();
            Assert.True(SpinWait.SpinUntil(() => task.Count > 0, 5000));

            // Status reads Paused at once, but the thread only parks at its next command check,
            // hence the wait that follows before sampling Count.
            task.Pause();
            Assert.Equal(BlueBerryTaskStatus.Paused, task.Status);
            Within5s(task.WaitForPauseToFinish);
            int count = task.Count;
            // With the thread parked, Count must not change over 50 ms.
            Thread.Sleep(50);
            Assert.Equal(count, task.Count);

            task.Resume();
            Assert.True(SpinWait.SpinUntil(() => task.Count > count, 5000));

            task.Pause();
            Within5s(task.WaitForPauseToFinish);
            // Cancelling while paused must wake the parked thread, end it without finishing, reset
            // Status to Undefined and call OnStopped exactly once.
            Within5s(task.Cancel);
            Assert.True(task.Ended);
            Assert.True(task.IsCancelled);
            Assert.False(task.IsFinished);
            Assert.Equal(BlueBerryTaskStatus.Undefined, task.Status);
            Assert.Equal(1, task.Stopped);
        }

        [Fact]
        public void FinishedThreadOnceTaskEndsAtTheNextStepAndRunsAgain()
        {
            WorkerTask task = new WorkerTask { Iterations = 3 };
            for (int run = 1; run <= 2; run++)
            {
                // Reset before each Start so the spin waits for this run's thread, not the one
                // before.
                task.Ended = false;
                task.Start();
                Assert.True(SpinWait.SpinUntil(() => task.Ended, 5000));
                // The thread has ended, yet the task is not finished until a manager step observes
                // that; ExecuteOneStep is polled here until it does.
                Assert.False(task.IsFinished);
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    task.ExecuteOneStep(BlueBerryTaskFrequency.High);
                    return task.IsFinished;
                }, 5000));
                Assert.Equal(BlueBerryTaskStatus.Undefined, task.Status);
                Assert.Equal(run, task.Stopped);
                // The same instance is started twice, and Count and Stopped carry over: after run
                // 2, Count is 3 x 2 = 6 and Stopped is 2.
                Assert.Equal(3 * run, task.Count);
            }
        }

        [Fact]
        public void LoopTaskLoopsUntilItFinishesButNotWhilePaused()
        {
            LoopTask task = new LoopTask();
            Manager.AppendTask(task);
            try
            {
                task.Start();
                task.Pause();
                // A paused task is skipped, so no loop runs.
                Manager.Execute(0);
                Assert.Equal(0, task.Loops);
                task.Resume();
                // Five Execute calls, but Loops stops at 3: once finished, the task is not looped
                // again.
                for (int i = 0; i < 5; i++)
                    Manager.Execute(0);
                Assert.Equal(3, task.Loops);
                Assert.True(task.IsFinished);
                Assert.Equal(1, task.Stopped);
                Assert.Equal(BlueBerryTaskStatus.Undefined, task.Status);
            }
            finally
            {
                Manager.RemoveTask(task);
            }
        }

        [Fact]
        public void CompositeKeepsInsertOrderAndCancelsItsTasks()
        {
            LoopTask a = new LoopTask(), b = new LoopTask(), c = new LoopTask(), d = new LoopTask();
            Composite composite = new Composite();
            // Judging by the expected order, InsertTask with no anchor puts a task first, an
            // anchor puts it before that task, and null appends: a, then b gives b,a; c before b
            // gives c,b,a; d appended gives c,b,a,d.
            composite.InsertTask(a);
            composite.InsertTask(b);
            composite.InsertTask(c, b);
            composite.InsertTask(d, null);
            Assert.Equal(new IBlueBerryTask[] { c, b, a, d }, composite.GetTasks());
            composite.RemoveTask(c);
            Assert.Equal(new IBlueBerryTask[] { b, a, d }, composite.GetTasks());

            a.Start();
            // Cancelling the composite reaches its started child a, which calls OnStopped once.
            composite.Cancel();
            Assert.True(a.IsCancelled);
            Assert.Equal(1, a.Stopped);
        }

        [Fact]
        public void HintReachesRegisteredTasksButNotItsSender()
        {
            LoopTask receiver = new LoopTask(), sender = new LoopTask();
            BlueBerryHintManager hints = BlueBerryHintManager.GetInstance();
            hints.RegisterTask(receiver);
            hints.RegisterTask(sender);
            try
            {
                // Posted by sender, so the test expects only receiver to record it; the lists are
                // read after one Execute of the manager.
                hints.SetHint((int)eReDrawHint.eReDrawHint_StopImmediateDraw, sender, null);
                Manager.Execute(0);
                Assert.Equal(new[] { 2 }, receiver.Hints);
                Assert.Empty(sender.Hints);
            }
            finally
            {
                hints.UnregisterTask(receiver);
                hints.UnregisterTask(sender);
            }
        }

        [Fact]
        public void ManagerRunsEachDrawDelegateOnceAndADrawOfAllCoversTheTemporaryObjects()
        {
            int all = 0, temp = 0;
            Manager.StartDrawAllTasksDelegate = () => all++;
            Manager.StartDrawTempObjectTaskDelegate = () => temp++;
            // Both delegates are set, yet only draw-all runs; a draw of everything is expected to
            // cover the temporary objects too.
            Manager.Execute(0);
            Assert.Equal(1, all);
            Assert.Equal(0, temp);

            // Set again and run over two Execute calls, the temporary-object delegate fires only
            // once, so each assignment is used a single time.
            Manager.StartDrawTempObjectTaskDelegate = () => temp++;
            Manager.Execute(0);
            Manager.Execute(0);
            Assert.Equal(1, all);
            Assert.Equal(1, temp);
        }

        [Fact]
        public void WriteLockWaitsForReadersAndKeepsThemWaiting()
        {
            LoopTask reader = new LoopTask { Limit = 2, LockType = TasksOnBlueBerryResource.ResourceLockType.read };
            LoopTask indexer = new LoopTask { Limit = 2, LockType = TasksOnBlueBerryResource.ResourceLockType.Readonly };
            LoopTask writer = new LoopTask { Limit = 2, LockType = TasksOnBlueBerryResource.ResourceLockType.TypeToWrite };
            LoopTask[] tasks = { reader, indexer, writer };
            foreach (LoopTask task in tasks)
            {
                Manager.AppendTask(task);
                task.Start();
            }
            try
            {
                // The two read-type locks can be held together, so indexer starts; the write lock
                // waits, so writer stays Initial.
                Assert.Equal(BlueBerryTaskStatus.Start, indexer.Status);
                Assert.Equal(BlueBerryTaskStatus.Initial, writer.Status);
                Manager.Execute(0);
                Assert.Equal(0, writer.Loops);
                // Each reader finishes on its second loop (Limit 2), releasing its read lock, and
                // the writer gets its first loop in the same Execute.
                Manager.Execute(0);
                Assert.True(reader.IsFinished && indexer.IsFinished);
                Assert.Equal(1, writer.Loops);

                reader.Start();
                // Restarted while the writer still holds its lock, the reader waits in Initial.
                Assert.Equal(BlueBerryTaskStatus.Initial, reader.Status);
                Manager.Execute(0);
                Assert.True(writer.IsFinished);
                Manager.Execute(0);
                // Loops is not reset on restart: 2 from the first run plus 1 after the writer ends
                // gives 3.
                Assert.Equal(3, reader.Loops);
            }
            finally
            {
                foreach (LoopTask task in tasks)
                {
                    // Cancel and remove every task so no lock or task is left in the shared
                    // manager.
                    task.Cancel();
                    Manager.RemoveTask(task);
                }
            }
        }
    }
}
