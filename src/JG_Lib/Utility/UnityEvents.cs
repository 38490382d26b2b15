/*
 * Non-generic serializable subclasses of UnityEvent for common argument types, giving named types
 * that can be declared as inspector fields.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility {
  [Serializable] public class UnityIntEvent : UnityEvent<int> { }
  [Serializable] public class UnityFloatEvent : UnityEvent<float> { }
  /// <summary>
  /// Listeners receive a float and an int together.
  /// </summary>
  [Serializable] public class UnityFloatIntEvent : UnityEvent<float,int> { }
  [Serializable] public class UnityStringEvent : UnityEvent<string> { }
  /// <summary>
  /// The argument is an Action, so each listener receives a callback it can invoke itself.
  /// </summary>
  [Serializable] public class UnityCallBackEvent : UnityEvent<Action> { }
  [Serializable] public class UnityTransformEvent : UnityEvent<Transform> { }
  [Serializable] public class UnityBoolEvent : UnityEvent<bool> { }
  [Serializable] public class UnityColliderEvent : UnityEvent<Collider> { }
  [Serializable] public class UnityCollider2DEvent : UnityEvent<Collider2D> { }
  [Serializable] public class UnityComponentEvent : UnityEvent<Component> { }
  [Serializable] public class UnityCollisionEvent : UnityEvent<Collision> { }
  [Serializable] public class UnityPSEvent : UnityEvent<ParticleSystem> { }
  [Serializable] public class UnityGameObjectEvent : UnityEvent<GameObject> { }
}
