/*
 * Builds one combined ConditionsSource from several places and acts as both the collection and its
 * own IConditionsSource. The instance objects, plus the dialogue object when one is set, and the
 * global level condition lists are passed to Interactable.GetMasterSource, which builds the
 * combined source. The source is rebuilt each time the component is enabled. GetConditionsSource
 * builds it on first use if it is asked for before that.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using JG_Lib.Interaction_System;
using JG_Lib;

namespace WellaNor.Interaction_System
{
	public class MasterConditionCollection : BaseConditionCollection, IConditionsSource
	{
		//used for saving
		public bool didGameStart { get; private set; }

		private void OnEnable()
		{
			didGameStart = true;
			masterSource = BuildCondsSource( ref masterSource);
		}





		//used for getting the conds of this master condition
		public List<GameObject> instanceCondsObjs = new List<GameObject>();
		public GameObject dialogueInstanceConds;

		public List<GlobalLevelConditions> globalConds = new List<GlobalLevelConditions>();


		ConditionsSource masterSource;


		#region public functions

		public override IConditionsSource getCondsSource { get => this; }
		protected override void Reset()
		{
			base.Reset();
			description = "Condition Collection that holds conditions from multiple sources";

			// An editor reset picks the first root object in the active scene whose lowercase name
			// contains "dialogue manager" or "dialoguemanager", but keeps an existing assignment.
			var rootObjs = SceneManager.GetActiveScene().GetRootGameObjects();
			foreach(var rootObj in rootObjs)
			{
				var rootObjName = rootObj.name.ToLower();
				if (rootObjName.Contains("dialogue manager") || rootObjName.Contains("dialoguemanager"))
				{
					if(dialogueInstanceConds != false) { break; }
					dialogueInstanceConds = rootObj;
					break;
				}
			}

			// The search includes inactive objects, and the holder found adds its level conditions
			// only if it has some.
			var foundGlobalCond = FindObjectOfType<GlobalLevelConditionsHolder>(true);
			if (foundGlobalCond != false && foundGlobalCond.conditionsOfLevel != false) { globalConds.Add(foundGlobalCond.conditionsOfLevel); }

		}

		public ConditionsSource GetConditionsSource()
		{
			if(masterSource != null) { return masterSource; }
			masterSource = BuildCondsSource( ref masterSource);
			return masterSource;
		}
		public Object GetHolderObject()
		{
			return this;
		}
		public string GetIdnetifierName()
		{
			return gameObject.scene.name + "_" + name;
		}

        #endregion






        public ConditionsSource BuildCondsSource(ref ConditionsSource newSource)
        {
            if (newSource == null) { newSource = new ConditionsSource(); }
            // The method works on a copy, so adding the dialogue object does not make the
            // serialized list grow on every rebuild.
            var allInstances = instanceCondsObjs.DuplicateList();
            if (dialogueInstanceConds != false) { allInstances.Add(dialogueInstanceConds); }


            newSource = Interactable.GetMasterSource(globalConds, allInstances);

            return newSource;
        }
    }
}
