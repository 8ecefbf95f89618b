namespace NFibonacci.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler;
    using Xunit;

    /// <summary>
    /// J1: scheduled collection and upload, through the real scheduler and the stand-in server.
    /// </summary>
    public class SchedulerTests
    {
        [Fact]
        public void TickUploadsKeepsFailedContentForAnErrorTaskAndTasksSurviveRestart()
        {
            using (Sandbox box = new Sandbox())
            {
                box.DebugMode();
                Sandbox.SetSetting<NFiboSchedulerConfigurator>("Looping", "200");
                TestDevice device = new TestDevice("SN1");
                string kept = Path.Combine(box.AppFolder, "cipSN1.xml");

                // Server up: the due Main task of the profile's destination is sent on a tick.
                using (FiboServer.FiboServer server = box.StartServer())
                using (NFiboScheduler scheduler = new NFiboScheduler(Sandbox.App))
                {
                    scheduler.Register(device, DateTime.Now);
                    Assert.True(scheduler.IsDeviceRegistered(device));
                    scheduler.Start();
                    Sandbox.WaitFor(() => box.Uploads().Count == 1);
                    Thread.Sleep(300);
                    scheduler.Stop();
                }

                Assert.Equal(new[] { "http://localhost:8731/upload" }, SavedTasks().Select(t => t.Server.AbsoluteUri));

                // Server down: the restored task fails, its content is kept and an Error task added.
                using (NFiboScheduler scheduler = new NFiboScheduler(Sandbox.App))
                {
                    scheduler.Register(device, DateTime.Now);
                    scheduler.ForceDispatch = true;
                    scheduler.Start();
                    Sandbox.WaitFor(() => !scheduler.ForceDispatch);
                    scheduler.Stop();
                }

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

                Assert.Equal(new[] { "<usage>SN1 1</usage>", "<usage>SN1 3</usage>", "<usage>SN1 2</usage>" }, box.Uploads().Select(u => u.Key));
                Assert.False(File.Exists(kept));
                Assert.Equal(new[] { false }, SavedTasks().Select(t => t.Expires));
            }
        }

        private static NFiboTask[] SavedTasks()
        {
            NFiboTaskManager manager = new NFiboTaskManager(Sandbox.App);
            manager.LoadFromDisk();
            return manager.TaskList.ToArray();
        }
    }
}
