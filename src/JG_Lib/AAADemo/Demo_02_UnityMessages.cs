/*
 * Holds private handlers that start and stop particle effects. They are meant to be reached by
 * name through Unity's message system, in the way CallEventBehavior broadcasts message names.
 * SendMessage and BroadcastMessage can call private methods, so renaming any of these breaks every
 * sender that uses the old name. The true argument to Play and Stop also applies the call to child
 * particle systems.
 */
using JG_Lib.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.AAADemo
{
    public class Demo_02_UnityMessages : MonoBehaviour
    {
        [SerializeField] private ParticleSystem earth1;
        [SerializeField] private ParticleSystem earth2;
        [SerializeField] private ParticleSystem dust;
        [SerializeField] private ParticleSystem fire1;
        [SerializeField] private ParticleSystem energyExplosion;

        private void A_ShowIntroRocks()
        {
            earth1.Play(true);
            earth2.Play(true);
            // The dust is stopped here and restarted only by A_PlayDustEffect.
            dust.Stop(true);
        }

        private void A_ShowLogoSparkle()
        {
            energyExplosion.Play(true);
        }

        private void A_EnableFire()
        {
            fire1.Play(true);
        }

        private void A_DisableFire()
        {
            fire1.Stop(true);
        }

        private void A_PlayDustEffect()
        {
            dust.Play(true);
        }

        /// <summary>
        /// The casts are by index. The list needs at least four entries of exactly these types:
        /// fewer entries throws ArgumentOutOfRangeException, and a wrong type throws
        /// InvalidCastException before any log line is written.
        /// </summary>
        private void A_EnableFireWithData(List<object> objs)
        {
            Debug.Log("A_EnableFireWithData Is A Function, That Only Shows How To Send Data");
            // make sure to encase the same order as sent data 
            JG_AnimatorStateInfo info = (JG_AnimatorStateInfo)objs[0];
            GameObject go = (GameObject)objs[1];
            Var_float floatValueAsVar = (Var_float)objs[2];
            Var_string stringValueAsVar = (Var_string)objs[3];

            Debug.Log("Name Of State, That Message Was Called In " + info.GetStateName);
            Debug.Log("Name Of Prefab We Recieved " + go.name);
            Debug.Log("Duration That We Recieved As Custom Variable " + floatValueAsVar.Value);
            Debug.Log("String That We Recieved As Custom Variable " + stringValueAsVar.Value);
        }
    }
}
