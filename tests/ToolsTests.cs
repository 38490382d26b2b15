/*
 * Runs the scene-inspection and editing tools as their inspector context menus would. Each test
 * builds a small scene inside Engine.Build and steps one frame so the tools' startup logging runs.
 * It then calls menu methods through reflection and checks the captured log lines, the tools'
 * private tables and the objects the tools changed. The logs list holds every Unity log message
 * raised while the test runs, in order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WellaNor.Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>The editor-style tools, run the way the inspector's context menu runs them.</summary>
    public class ToolsTests : EngineTest
    {
        readonly List<string> logs = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test subscribes its own handler and
        /// starts with an empty logs list.
        /// </summary>
        public ToolsTests() => Application.logMessageReceived += (text, trace, type) => logs.Add(text);

        /// <summary>
        /// GetMethods returns only public methods, and Single throws unless exactly one of them
        /// carries a ContextMenu attribute with this item text. Invoke passes no arguments, so the
        /// menu method must take no parameters.
        /// </summary>
        static void Menu(Component tool, string item) =>
            tool.GetType().GetMethods().Single(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item).Invoke(tool, null);

        /// <summary>
        /// A MeshRenderer is added only when materials are given, so objects such as Hidden have no
        /// renderer. The array may hold null slots, as Rock's does.
        /// </summary>
        static GameObject Obj(string name, int layer = 0, params Material[] mats)
        {
            var go = new GameObject(name) { layer = layer };
            if (mats.Length > 0) go.AddComponent<MeshRenderer>().sharedMaterials = mats;
            return go;
        }

        [Fact]
        public void ScannersAndFindersListTheObjectsOfALayerShaderOrFlag()
        {
            var standard = Shader.Find("Standard");
            var toon = Shader.Find("Toon");
            GameObject lamp = null, crate = null, rock = null, hidden = null, tools = null;
            Engine.Build(() =>
            {
                lamp = Obj("Lamp", LayerMask.NameToLayer("LightsSelection"));
                // Spare is inactive, yet it must still appear in the logs and in the layer scan.
                Obj("Spare", LayerMask.NameToLayer("LightsSelection")).SetActive(false);
                Obj("Floor", LayerMask.NameToLayer("CombatFloor"));
                crate = Obj("Crate", 0, new Material(standard));
                rock = Obj("Rock", 0, new Material(standard), null, new Material(toon));
                hidden = Obj("Hidden");
                hidden.transform.hideFlags = HideFlags.HideInHierarchy;
                Obj("cmBrain").transform.hideFlags = HideFlags.HideInHierarchy;
                tools = new GameObject("Tools");
                Engine.SetField(tools.AddComponent<UsedLayerScanner>(), "l", "LightsSelection");
                tools.AddComponent<UsedShadersScanner>();
                tools.AddComponent<FindLayerUsers>();
                tools.AddComponent<StuffFinder>();
                tools.AddComponent<CompsCounter>();
                tools.AddComponent<HiddenFlagsFinder>();
            });
            // After this frame the log must hold the two LightsSelection names and a count of 6,
            // one for each tool component added to Tools.
            Engine.Step(1f / 60);
            Assert.Contains("Lamp", logs);
            Assert.Contains("Spare", logs);
            Assert.Contains("Monobehaviors Count 6 On Tools", logs);

            var layerScanner = tools.GetComponent<UsedLayerScanner>();
            Menu(layerScanner, "Scan Scene For Objs");
            // Scanning twice must still leave exactly Lamp and Spare, so a second scan does not
            // pile up duplicate entries.
            Menu(layerScanner, "Scan Scene For Objs");
            Assert.Equal(new[] { "Lamp", "Spare" }, ((List<GameObject>)Engine.GetField(layerScanner, "serTable")).Select(g => g.name));

            var shaderScanner = tools.GetComponent<UsedShadersScanner>();
            Menu(shaderScanner, "Scan Scene For Shaders");
            var table = (List<UsedShadersScanner.ShaderToObjs>)Engine.GetField(shaderScanner, "serTable");
            // Shaders are grouped by name with Standard first. Rock appears under both Standard
            // and Toon, and its null material slot must be skipped without an error.
            Assert.Equal(new[] { "Standard", "Toon" }, table.Select(t => t.shaderName));
            Assert.Equal(new[] { crate, rock }, table[0].objs);
            Assert.Equal(new[] { rock }, table[1].objs);

            Menu(tools.GetComponent<StuffFinder>(), "FindStuffInScene");
            Assert.Contains("Floor (UnityEngine.Transform)", logs);
            Assert.Contains("Searched :: 7", logs);

            Menu(tools.GetComponent<CompsCounter>(), "Count Components");
            // This count is 7 where the earlier MonoBehaviour count was 6, because Transform is
            // included here.
            Assert.Contains("Components Count 7 On Tools", logs);

            Menu(tools.GetComponent<HiddenFlagsFinder>(), "Show Hidden Flags");
            Assert.Contains("HideInHierarchy :: Hidden", logs);
            // The finder clears the flag on Hidden but leaves cmBrain hidden.
            Assert.Equal(HideFlags.None, hidden.transform.hideFlags);
            Assert.Equal(HideFlags.HideInHierarchy, GameObject.Find("cmBrain").transform.hideFlags);
        }

        [Fact]
        public void ClearerStripsPhysicsAndScriptsAndTheReplacerSwapsSharedMaterialsAndBack()
        {
            var oldMat = new Material(Shader.Find("Standard")) { name = "Old" };
            var newMat = new Material(Shader.Find("Standard")) { name = "New" };
            var other = new Material(Shader.Find("Standard")) { name = "Other" };
            GameObject ragdoll = null, bone = null, crate = null, rock = null;
            Engine.Build(() =>
            {
                ragdoll = new GameObject("Ragdoll");
                ragdoll.AddComponent<PhysicsClearer>();
                ragdoll.AddComponent<CompsCounter>();
                bone = new GameObject("Bone");
                bone.transform.SetParent(ragdoll.transform);
                bone.AddComponent<Rigidbody>();
                bone.AddComponent<CharacterJoint>();
                bone.AddComponent<BoxCollider>();
                bone.AddComponent<DefFuncsPrinter>();
                crate = Obj("Crate", 0, oldMat);
                rock = Obj("Rock", 0, other, oldMat);
                Obj("Pebble", 0, other);
            });
            Engine.Step(1f / 60);

            // Clear strips Rigidbody, CharacterJoint and DefFuncsPrinter from the child and
            // CompsCounter from the root. The BoxCollider and the clearer itself must stay.
            ragdoll.GetComponent<PhysicsClearer>().Clear();
            Assert.Equal(new[] { typeof(Transform), typeof(PhysicsClearer) }, ragdoll.GetComponents<Component>().Select(c => c.GetType()));
            Assert.Equal(new[] { typeof(Transform), typeof(BoxCollider) }, bone.GetComponents<Component>().Select(c => c.GetType()));
            Assert.Contains("Destroy :: Bone", logs);

            var replacer = new GameObject("Replacer").AddComponent<SharedMatsReplacer>();
            replacer.oldMats.Add(oldMat);
            replacer.newMats.Add(newMat);
            // Only renderers that use an old material are returned, so Pebble is left out. Rock
            // keeps Other in its first slot and swaps only its second.
            Assert.Equal(new[] { crate, rock }, replacer.ReplaceMaterials());
            Assert.Equal(new[] { other, newMat }, rock.GetComponent<MeshRenderer>().sharedMaterials);
            Assert.Equal(new[] { crate, rock }, replacer.RevertMaterials());
            Assert.Equal(new[] { other, oldMat }, rock.GetComponent<MeshRenderer>().sharedMaterials);
            Assert.Equal(new[] { oldMat }, crate.GetComponent<MeshRenderer>().sharedMaterials);
            // Reverting puts Old back in each swapped slot and leaves the replacer's oldMats list
            // as it was.
            Assert.Equal(new[] { oldMat }, replacer.oldMats);

            Menu(new GameObject("Reverter").AddComponent<ToPrefabReverter>(), "RevertObjsToPrefabs");
            // This only checks that the revert menu runs on a scene with no prefab instances
            // without logging errors.
            Assert.Empty(Engine.Errors);
        }
    }
}
