/*
 * Serializable pairing of a GameObject with an integer weight, exposed through the IYFisher
 * interface.
 */
using UnityEngine;
using JG_Lib;



namespace WellaNor.Utility
{
    [System.Serializable]
    public class RandomizableGO : IYFisher
    {
        [SerializeField]
        private int weigth;
        [SerializeField]
        private GameObject go;


        public GameObject GetGo => go;


        public int GetWeigth() => weigth;
    }
}
