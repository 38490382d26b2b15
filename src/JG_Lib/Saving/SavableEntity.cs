/*
 * Bundles every ISavableComponent in its hierarchy, inactive ones included, with its own subclass
 * state into one dictionary. Awake sorts them highest ComponentSavePriority first, and capture,
 * recovery and the scene hooks walk them in that order. The subclass part sits under the self key
 * and is restored after all components.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JG_Lib.Utility;
using System;

namespace JG_Lib.Saving
{

/// <summary>
/// Anything is should be a unique identifier for certain scene
/// other than scene please derive a new class.
/// </summary>
public abstract class SavableEntity : SceneSavable
{
        public override int SavablePriority { get { return 900; } }

        List<ISavableComponent> savables;

        protected override void Awake()
    {
            base.Awake();
            // The list is only filled here, so Awake must run before any capture or recovery.
            savables = GetComponentsInChildren<ISavableComponent>(true).ToList();

            savables.Sort((x, y) => y.ComponentSavePriority.CompareTo(x.ComponentSavePriority));
        }

        #region Pub
        public override object CaptureState()
    {
        Dictionary<string, object> state = GetNewDataStruct();


        foreach (var item in savables)
        {
            // Example: a component of type Game.Door with key A is stored as Game.DoorMMA.
            state[item.GetType().ToString() + "MM" + item.GetKey()] = item.CaptureComponentState();
        }

            state["self"] = I_CaptureState();

            return state;
    }

        public override void OnBeforeCollectAndWrite(string currScene)
        {
            base.OnBeforeCollectAndWrite(currScene);
            foreach (var item in savables)
            {
                item.OnBeforeSceneUnloaded(currScene);
            }
        }
        public override void OnBeforeReadAndSpread(string loadedScene)
        {
            base.OnBeforeReadAndSpread(loadedScene);
            foreach (var item in savables)
            {
                item.OnSceneLoaded(loadedScene);
            }
        }

        public override void RecoverState(object data)
    {
        Dictionary<string, object> state = GetState(data);
        foreach (var item in savables)
        {
            // Every component key must be present, because indexing a Dictionary throws for a
            // missing key.
            object value = state[item.GetType().ToString() + "MM" + item.GetKey()];
            item.RecoverComponentState(value);
        }


            I_RecoverState(state["self"]);
        }
        #endregion

        #region Prot
        protected abstract object I_CaptureState();
        protected abstract void I_RecoverState(object o);
        #endregion
    }
}
