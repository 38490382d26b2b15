using JG_Lib.Saving;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SavingTests : EngineTest
    {
        [Fact]
        public void SimpleSaverWritesValuesThatANewSaverReadsBack()
        {
            var profile = ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>();
            var saver = new SimpleSaver("Progress", profile);
            saver.WriteVar("level", 3);
            saver.WriteVar("name", "Ada");

            var again = new SimpleSaver("Progress", profile);
            Assert.Equal(3, again.ReadVar_T("level", 0));
            Assert.Equal("Ada", again.ReadVar_T("name", ""));
            Assert.False(again.HasVar("never written"));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(DataPath, "Progress.sav")));
        }
    }
}
