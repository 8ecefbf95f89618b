/*
 * Checks that the scheduler's task manager saves only live tasks, and that loading them resets
 * their registration. Each test runs inside a Sandbox. The app folder is created first because the
 * manager reads and writes its file there. The first test builds tasks, removes and cleans some,
 * saves them, reloads them into a fresh manager and merges devices. The second test plants a file
 * serialized from another type and expects loading to give nothing.
 */
namespace NFibonacci.Tests
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler;
    using Xunit;

    /// <summary>
    /// Task persistence.
    /// </summary>
    public class TaskManagerTests
    {
        [Fact]
        public void SavedTasksComeBackUnregisteredWithoutExpiredAndDirtyOnes()
        {
            using (Sandbox box = new Sandbox())
            {
                Directory.CreateDirectory(box.AppFolder);
                NFiboTaskManager manager = new NFiboTaskManager(Sandbox.App);
                // main never expires because Expires is false, so its MinValue date is ignored;
                // error expires in an hour and is still live; expired ended an hour ago; dirty
                // will be removed.
                NFiboTask main = NewTask(1, "dev1", false, DateTime.MinValue);
                NFiboTask error = NewTask(2, "dev1", true, DateTime.Now.AddHours(1));
                NFiboTask expired = NewTask(3, "dev2", true, DateTime.Now.AddHours(-1));
                NFiboTask dirty = NewTask(4, "dev2", false, DateTime.MinValue);
                foreach (NFiboTask task in new[] { main, error, expired, dirty })
                {
                    manager.AddTask(task);
                }

                // RemoveTask only marks the task, which stays in TaskList until CleanUpTaskList
                // drops it together with task 3, whose expiry has passed.
                manager.RemoveTask(dirty);
                Assert.Contains(dirty, manager.TaskList);
                manager.CleanUpTaskList();
                Assert.Equal(new[] { 1, 2 }, manager.TaskList.Select(t => t.TaskId));

                // Task 5 is removed but never cleaned up, so a reload showing only 1 and 2 proves
                // SaveToDisk skips removed tasks by itself.
                manager.AddTask(NewTask(5, "dev3", false, DateTime.MinValue));
                manager.RemoveTask(manager.TaskList.Last());
                manager.SaveToDisk();
                Assert.True(File.Exists(Path.Combine(box.AppFolder, "fibomngr.fib")));

                NFiboTaskManager restored = new NFiboTaskManager(Sandbox.App);
                restored.LoadFromDisk();
                Assert.Equal(new[] { 1, 2 }, restored.TaskList.Select(t => t.TaskId));
                Assert.Equal(main.Server, restored.TaskList[0].Server);
                Assert.Equal(error.ExpirationDate, restored.TaskList[1].ExpirationDate);
                // Every task was built registered, yet none come back that way, so loading clears
                // IsRegistered.
                Assert.All(restored.TaskList, t => Assert.False(t.IsRegistered));

                // Both kept tasks are on dev1, so only dev2 is returned as having no task, and the
                // merge marks the loaded tasks registered again.
                Assert.Equal(new[] { "dev2" }, restored.MergeDevicesRegistered(new Collection<string> { "dev1", "dev2" }));
                Assert.All(restored.TaskList, t => Assert.True(t.IsRegistered));
            }
        }

        [Fact]
        public void TasksFileHoldingAnotherTypeGivesAnEmptyList()
        {
            using (Sandbox box = new Sandbox())
            {
                Directory.CreateDirectory(box.AppFolder);
                // ForeignManager holds the same kind of state under a different serializable type,
                // so an empty result means the load rejects the file by its type.
                ForeignManager foreign = new ForeignManager();
                foreign.AddTask(NewTask(1, "dev1", false, DateTime.MinValue));
                using (FileStream file = File.Create(Path.Combine(box.AppFolder, "fibomngr.fib")))
                {
                    new BinaryFormatter().Serialize(file, foreign);
                }

                NFiboTaskManager manager = new NFiboTaskManager(Sandbox.App);
                manager.LoadFromDisk();
                Assert.Empty(manager.TaskList);
            }
        }

        private static NFiboTask NewTask(int id, string device, bool expires, DateTime expiration)
        {
            // All tasks start registered and share one upload server, so restored fields can be
            // compared with the originals.
            return new NFiboTask { TaskId = id, Device = device, Expires = expires, ExpirationDate = expiration, IsRegistered = true, Server = new Uri("https://upload.vendor.example/upl") };
        }

        [Serializable]
        private class ForeignManager : NFiboTaskManager
        {
            public ForeignManager()
                : base(Sandbox.App)
            {
            }
        }
    }
}
