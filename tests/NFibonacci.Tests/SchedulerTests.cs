/*
 * Drives NFiboScheduler end to end against the FiboServer, then inspects what the server stored
 * and which tasks a task manager reloads from disk. The first test runs three schedulers in turn
 * on one device, with the server up, then down, then up again. It follows a failed send through
 * its kept file and Error task to the resend. The second test checks that an unregistered device's
 * tasks are not dispatched. The third restarts the timer after a stop and checks that no tick
 * event is recorded twice.
 */
namespace NFibonacci.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler;
    using Xunit;

    /// <summary>
    /// Scheduled collection and upload, through the real scheduler and the stand-in server.
    /// </summary>
    public class SchedulerTests
    {
        [Fact]
        public void TickUploadsKeepsFailedContentForAnErrorTaskAndTasksSurviveRestart()
        {
            using (Sandbox box = new Sandbox())
            {
                // Settings are written to the file before any scheduler is created, with Looping
                // 200 in place of the file's 900000.
                box.DebugMode();
                Sandbox.SetSetting<NFiboSchedulerConfigurator>("Looping", "200");
                TestDevice device = new TestDevice("SN1");
                // The file where this device's content is kept after a failed send, named after
                // its serial number.
                string kept = Path.Combine(box.AppFolder, "cipSN1.xml");

                // Server up: the due Main task of the profile's destination is sent on a tick.
                using (FiboServer.FiboServer server = box.StartServer())
                using (NFiboScheduler scheduler = new NFiboScheduler(Sandbox.App))
                {
                    scheduler.Register(device, DateTime.Now);
                    Assert.True(scheduler.IsDeviceRegistered(device));
                    scheduler.Start();
                    // The wait ends at the first upload, content 1; the extra 300 ms gives the
                    // tick time to finish before Stop.
                    Sandbox.WaitFor(() => box.Uploads().Count == 1);
                    Thread.Sleep(300);
                    scheduler.Stop();
                }

                // Only the Main task is saved, and it points at the profile's upload destination.
                Assert.Equal(new[] { "http://localhost:8731/upload" }, SavedTasks().Select(t => t.Server.AbsoluteUri));

                // Server down: the restored task fails, its content is kept and an Error task added.
                using (NFiboScheduler scheduler = new NFiboScheduler(Sandbox.App))
                {
                    scheduler.Register(device, DateTime.Now);
                    scheduler.ForceDispatch = true;
                    scheduler.Start();
                    // ForceDispatch is false again once the forced dispatch has run, so it serves
                    // as the end condition.
                    Sandbox.WaitFor(() => !scheduler.ForceDispatch);
                    scheduler.Stop();
                }

                // Content 2 was made for the failed send and kept; the saved tasks are the Main
                // one, which does not expire, and the new Error one, which does.
                Assert.Equal("<usage>SN1 2</usage>", File.ReadAllText(kept));
                Assert.Equal(new[] { false, true }, SavedTasks().Select(t => t.Expires));

                // Server up again: the Error task resends the kept content, then it and the file are dropped.
                using (FiboServer.FiboServer server = box.StartServer())
                using (NFiboScheduler scheduler = new NFiboScheduler(Sandbox.App))
                {
                    scheduler.Register(device, DateTime.Now);
                    Assert.Equal(1, scheduler.DevicesRegistered);
                    scheduler.ForceDispatch = true;
                    scheduler.Start();
                    Sandbox.WaitFor(() => !scheduler.ForceDispatch);
                    scheduler.Stop();
                    scheduler.Unregister(device);
                    Assert.False(scheduler.IsDeviceRegistered(device));
                }

                // Upload order traces the runs: 1 from the first run, then 3, made fresh by the
                // Main task, then the kept 2 resent by the Error task, so Main was dispatched
                // before the Error task in that pass.
                Assert.Equal(new[] { "<usage>SN1 1</usage>", "<usage>SN1 3</usage>", "<usage>SN1 2</usage>" }, box.Uploads().Select(u => u.Key));
                Assert.False(File.Exists(kept));
                // After the resend the Error task and the kept file are both gone, leaving only
                // the Main task.
                Assert.Equal(new[] { false }, SavedTasks().Select(t => t.Expires));
            }
        }

        [Fact]
        public void TasksOfAnUnregisteredDeviceWaitAndTaskIdsAreUnique()
        {
            using (Sandbox box = new Sandbox())
            using (FiboServer.FiboServer server = box.StartServer())
            {
                box.DebugMode();
                Sandbox.SetSetting<NFiboSchedulerConfigurator>("Looping", "200");
                // PN1's profile becomes the default one with a second destination added, so each
                // device gets one Main task per destination.
                File.WriteAllText(Path.Combine(box.ServerData, "profiles", "PN1.json"), File.ReadAllText(Path.Combine(box.ServerData, "profiles", "default.json")).Replace("\"http://localhost:8731/upload\"", "\"http://localhost:8731/upload\", \"http://localhost:8731/upload2\""));
                TestDevice gone = new TestDevice("SN1");
                using (NFiboScheduler scheduler = new NFiboScheduler(Sandbox.App))
                {
                    scheduler.Register(gone, DateTime.Now);
                    scheduler.Register(new TestDevice("SN2"), DateTime.Now);
                    // SN1 is unregistered before Start, yet its tasks stay in the saved list.
                    scheduler.Unregister(gone);
                    scheduler.ForceDispatch = true;
                    scheduler.Start();
                    Sandbox.WaitFor(() => !scheduler.ForceDispatch);
                    scheduler.Stop();
                }

                // Only SN2's content is uploaded, once per destination; the server stores POSTs to
                // both paths in the same uploads folder.
                Assert.Equal(new[] { "<usage>SN2 1</usage>", "<usage>SN2 2</usage>" }, box.Uploads().Select(u => u.Key));
                // Four distinct ids: two destinations for each of two devices, SN1's tasks
                // included.
                Assert.Equal(4, SavedTasks().Select(t => t.TaskId).Distinct().Count());
            }
        }

        [Fact]
        public void TimerStartedAgainAfterAStopRunsItsHandlerOncePerTick()
        {
            using (Sandbox box = new Sandbox())
            using (TimerScheduler scheduler = new TimerScheduler())
            {
                scheduler.StartAndStop();
                scheduler.StartAndStop();
                // Each tick has its own ElapsedEventArgs, so a handler left attached from the
                // first start would record the same event twice and make the distinct count
                // smaller.
                Assert.Equal(scheduler.Ticks.Count, scheduler.Ticks.Distinct().Count());
            }
        }

        /// <summary>
        /// A new manager reloads what the scheduler saved under Sandbox.App, which is what a
        /// restart would see.
        /// </summary>
        private static NFiboTask[] SavedTasks()
        {
            NFiboTaskManager manager = new NFiboTaskManager(Sandbox.App);
            manager.LoadFromDisk();
            return manager.TaskList.ToArray();
        }

        /// <summary>
        /// Runs the scheduler's timer with a handler that records each tick's event.
        /// </summary>
        private class TimerScheduler : NFiboScheduler
        {
            public TimerScheduler()
                : base(Sandbox.App)
            {
                this.Ticks = new List<ElapsedEventArgs>();
            }

            public List<ElapsedEventArgs> Ticks { get; private set; }

            public void StartAndStop()
            {
                int before = this.Ticks.Count;
                // Runs the timer at 20 ms with Record as its handler and waits for at least three
                // more ticks before stopping it.
                this.StartTimer(20, this.Record);
                Sandbox.WaitFor(() => this.Ticks.Count >= before + 3);
                this.StopTimer();
                // The pause lets a tick already under way finish before the next start or before
                // the count is checked.
                Thread.Sleep(100);
            }

            private void Record(object sender, ElapsedEventArgs e)
            {
                // System.Timers raises Elapsed on thread-pool threads and List is not thread-safe,
                // so adds are locked.
                lock (this.Ticks)
                {
                    this.Ticks.Add(e);
                }
            }
        }
    }
}
