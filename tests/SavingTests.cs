/*
 * Checks that values written through one saver come back through a second saver made with the same
 * name and profile. It also checks that the file lands in the data path with the profile's
 * extension added only when the name lacks it, and that the static calls and a null profile fall
 * back to defaults.
 */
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

            // A separate instance with the same name and profile must find both values the first
            // one wrote.
            var again = new SimpleSaver("Progress", profile);
            Assert.Equal(3, again.ReadVar_T("level", 0));
            Assert.Equal("Ada", again.ReadVar_T("name", ""));
            Assert.False(again.HasVar("never written"));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(DataPath, "Progress.sav")));

            // A name with its profile's own extension names the same file, not "Progress.json.json".
            var json = ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>();
            Engine.SetField(json, "extention", ".json");
            new SimpleSaver("Progress.json", json).WriteVar("level", 4);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(DataPath, "Progress.json")));
        }

        [Fact]
        public void WithNoProfileOrDefaultSimpleSaverTakesTheDefaults()
        {
            Assert.True(SimpleSaver.S_WriteVar("Progress", "level", 3));
            Assert.Equal(3, SimpleSaver.S_ReadVar_T<int>("Progress", "level", 0));
            // With no default passed, a missing int reads as 0.
            Assert.Equal(0, new SimpleSaver("Progress", null).ReadVar_T<int>("never written"));
        }
    }
}
