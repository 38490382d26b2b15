/*
 * Draws editor wire spheres around the unit for the NavMeshAgent stopping distance and for
 * per-attack start and end ranges taken from Fighter. The drawOnlySelected flag decides whether
 * drawing happens every editor frame through OnDrawGizmos or only while the object is selected
 * through OnDrawGizmosSelected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace JG_Lib.Characters
{
    [RequireComponent(typeof(UnitBody3D))]
    public class UnitControllerGizmos : MonoBehaviour
    {
        [SerializeField] private UnitBody3D controller;
        [SerializeField] private NavMeshAgent agent;
        [SerializeField] private Fighter m_fighter;

        [SerializeField] private bool drawOnlySelected = true;

        [Header("Stopping Distance")]
        [SerializeField] private bool drawStoppingDist = false;
        [SerializeField] private Color stoppingDistColor = Color.green;

        [Header("Attacks")] [SerializeField] private List<DrawableAttack> attacks = new List<DrawableAttack>();

        /// <summary>
        /// Fills the references from this object. A missing agent or Fighter is left null, and its
        /// drawing is then skipped.
        /// </summary>
        private void Reset()
        {
            controller = GetComponent<UnitBody3D>();
            agent = GetComponent<NavMeshAgent>();
            m_fighter = GetComponent<Fighter>();
        }

        private void OnDrawGizmos()
        {
            // Exactly one of the two callbacks draws, so a selected object is not drawn twice.
            if (drawOnlySelected) return;
            DoDraw();
        }

        private void OnDrawGizmosSelected() { if (drawOnlySelected) DoDraw(); }

        private void DoDraw()
        {
            DrawAgent();
            DrawAttackStartEnd();
        }

        private void DrawAttackStartEnd()
        {
            if (!m_fighter) return;

            // Each listed attack asks Fighter for its ranges by attackIndex, and the spheres are
            // centred on this transform.
            foreach (DrawableAttack d in attacks)
            {
                if (d.drawStart)
                {
                    var startRange = m_fighter.GetAttackStartRange(d.attackIndex);
                    Gizmos.color = d.attackStartColor;
                    Gizmos.DrawWireSphere(transform.position, startRange);
                }

                if (d.drawEnd)
                {
                    var endRange = m_fighter.GetAttackEndRange(d.attackIndex);
                    Gizmos.color = d.attackEndColor;
                    Gizmos.DrawWireSphere(transform.position, endRange);
                }
            }
        }

        private void DrawAgent()
        {
            if (!agent) return;

            if (drawStoppingDist)
            {
                Gizmos.color = stoppingDistColor;
                // The radius is twice the stopping distance, so 1.5 draws a sphere of radius 3.
                Gizmos.DrawWireSphere(transform.position, agent.stoppingDistance * 2);
            }
        }

        /// <summary>
        /// One inspector entry that chooses which ranges of a single attack index to draw, and in
        /// which colours.
        /// </summary>
        [Serializable]
        public class DrawableAttack
        {
            public int attackIndex = 0;
            public bool drawStart = false;
            public bool drawEnd = false;
            public Color attackStartColor = Color.red;
            public Color attackEndColor = Color.yellow;
        }
    }
}
