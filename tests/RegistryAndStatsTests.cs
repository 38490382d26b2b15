/*
 * Tests the object registry, where adder components register their objects by type and queries
 * answer the closest object or those within a distance, along with player-type loading from
 * Resources. The stats tests build a spreadsheet of per-level values in code, set CharaStats'
 * private fields through Engine.SetField inside Engine.Build, and read one stat for a character
 * and level.
 */
using System.Collections.Generic;
using JG_Lib.Stats;
using UnityEngine;
using Xunit;
using static GameObjsRefrencer.ObjRefType;

namespace Game.Tests
{
    /// <summary>The object registry (GameObjsRefrencer, GameObjRefAdder, JG_PlayerType) and the character stats.</summary>
    public class RegistryAndStatsTests : EngineTest
    {
        /// <summary>
        /// Makes an object at x carrying an adder of the given type.
        /// </summary>
        static GameObject Adder(string name, GameObjsRefrencer.ObjRefType type, float x)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, 0, 0);
            go.AddComponent<GameObjRefAdder>().type = type;
            return go;
        }

        [Fact]
        public void AddersRegisterTheirObjectsAndTheRegistryAnswersClosestAndWithinDistance()
        {
            GameObjsRefrencer refs = null;
            GameObject player = null, near = null, far = null;
            Engine.Build(() =>
            {
                refs = new GameObject("ObjsRefrencer").AddComponent<GameObjsRefrencer>();
                player = Adder("Player", Player, 0);
                near = Adder("Near", Enemy, 3);
                far = Adder("Far", Enemy, -10);
            });
            // Two frames at 1/60 s give the adders time to register.
            Engine.Run(2 / 60f);

            // Near is 3 from the player and Far 10, so Near is closest and the only one within 5.
            Assert.Same(near, refs.GetClosest(player, Enemy));
            Assert.Equal(new[] { near }, refs.GetAllWithin(player, 5, Enemy));
            Assert.Equal(new[] { player }, refs.GetAll(Player));
            near.SetActive(false);
            // Once Near is inactive, the query answers Far.
            Assert.Same(far, refs.GetClosest(player, Enemy));

            var ada = ScriptableObject.CreateInstance<JG_PlayerType>();
            ada.name = "Ada";
            // Player types load from Resources under playerTypesDir plus "/" plus the name.
            Engine.RegisterResource(JG_PlayerType.playerTypesDir + "/Ada", ada);
            Assert.Same(ada, JG_PlayerType.LoadPlayer("Ada"));
            Assert.Equal(new[] { ada }, JG_PlayerType.LoadAllPlayers());
            // An empty name loads nothing.
            Assert.Null(JG_PlayerType.LoadPlayer(""));
        }

        [Fact]
        public void RegistryKeepsEachObjectOncePerTypeAndCountsTheExactDistanceAsWithin()
        {
            var refs = new GameObject("ObjsRefrencer").AddComponent<GameObjsRefrencer>();
            var a = new GameObject("A");
            var b = new GameObject("B");
            b.transform.position = new Vector3(0, 4, 0);
            int added = 0;
            refs.onAddedElement += (g, t) => added++;

            Assert.True(refs.AddObj(b, Enemy));
            // A second add of the same object and type returns false and raises no event; adding
            // it under another type counts, so two events in all.
            Assert.False(refs.AddObj(b, Enemy));
            Assert.True(refs.AddObj(b, Destructibles));
            Assert.Equal(2, added);
            Assert.Equal(new[] { b }, refs.GetAllWithin(a, 4, Enemy));
            // B is exactly 4 away, so a radius of 4 includes it and 3.99 does not.
            Assert.Empty(refs.GetAllWithin(a, 3.99f, Enemy));

            // Removing an object that was never added leaves the list as it was.
            refs.RemoveObj(a, Enemy);
            Assert.Equal(new[] { b }, refs.GetAll(Enemy));
            Assert.Null(refs.GetAIGroups());
            // The test expects the first call to answer null and the next an empty collection.
            Assert.Empty(refs.GetAIGroups());
        }

        /// <summary>
        /// Builds one character row per tuple, each with a single float stat.
        /// </summary>
        static StatsSpreadSheet Sheet(params (CharaType chara, CharaStatType stat, float[] perLevel)[] rows)
        {
            var sheet = ScriptableObject.CreateInstance<StatsSpreadSheet>();
            var charas = new List<StatsSpreadSheet.SpreadSheetChara>();
            foreach (var (chara, stat, perLevel) in rows)
                charas.Add(new StatsSpreadSheet.SpreadSheetChara { charaType = chara, floatStats = new[] { new CharaStatFloat { statType = stat, valPerLevel = perLevel } } });
            Engine.SetField(sheet, "characters", charas.ToArray());
            return sheet;
        }

        /// <summary>
        /// The private fields are set inside Engine.Build, so they are in place before the
        /// component's own setup runs.
        /// </summary>
        static CharaStats Stats(CharaType chara, StatsSpreadSheet sheet, int level)
        {
            CharaStats stats = null;
            Engine.Build(() =>
            {
                stats = new GameObject(chara.name).AddComponent<CharaStats>();
                Engine.SetField(stats, "chara", chara);
                Engine.SetField(stats, "spreadSheet", sheet);
                Engine.SetField(stats, "level", level);
            });
            return stats;
        }

        [Fact]
        public void CharaStatsReadsTheSheetRowOfItsCharacterStatAndLevel()
        {
            var knight = ScriptableObject.CreateInstance<CharaType>();
            var archer = ScriptableObject.CreateInstance<CharaType>();
            var health = ScriptableObject.CreateInstance<CharaStatType>();
            var sheet = Sheet((knight, health, new[] { 100f, 120, 150 }), (archer, health, new[] { 60f, 70 }));

            // Levels count from 1: knight level 2 reads index 1, 120; archer level 1 reads 60.
            Assert.Equal(120f, Stats(knight, sheet, 2).GetFloatStat(health));
            Assert.Equal(60f, Stats(archer, sheet, 1).GetFloatStat(health));
        }

        [Fact]
        public void StatLevelsPastTheRowReadItsLastValueAndAMissingStatThrows()
        {
            var knight = ScriptableObject.CreateInstance<CharaType>();
            var health = ScriptableObject.CreateInstance<CharaStatType>();
            var speed = ScriptableObject.CreateInstance<CharaStatType>();
            var sheet = Sheet((knight, health, new[] { 100f, 120 }));

            // Level 99 is past the two entries, so the last value, 120, is read.
            Assert.Equal(120f, Stats(knight, sheet, 99).GetFloatStat(health));
            // A stat the character's row lacks throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => Stats(knight, sheet, 1).GetFloatStat(speed));
            // A stat with no values reads 0 at any level.
            Assert.Equal(0f, new CharaStatFloat().GetVal(5));
        }
    }
}
