using System;
using System.IO;
using Telmelia.BIM.Shared.Process;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Editor.Tests
{
    public sealed class LauncherTests : EditorSession
    {
        /// <summary>
        /// The editor's start (012 Launcher) with KEY?VALUE arguments: the settings folder is made, and a
        /// database folder without databases ends the start; in a debug session the error is not caught.
        /// </summary>
        [Fact]
        public void StartEndsWhenTheDatabaseFolderHoldsNoDatabase()
        {
            string settings = Path.Combine(Root, "NewSettings");
            string databases = Directory.CreateDirectory(Path.Combine(Root, "NoDatabases")).FullName;
            var launcher = new Launcher(new ArgumentReader(new[]
            {
                "DebugSession?true", "Settings?" + settings, "Customization?" + Root, "Databases?" + databases,
            }));

            var exception = Assert.Throws<InvalidOperationException>(() => launcher.Execute());

            Assert.Contains("no database", exception.Message);
            Assert.True(Directory.Exists(settings));
        }
    }
}
