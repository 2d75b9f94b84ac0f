/*
 * The three-component form of SerializableVector2: a [Serializable] struct of public x, y and z
 * floats with implicit conversions both ways to Unity's Vector3, copying each component.
 */
using System;
using UnityEngine;

namespace TORDAZA
{
    [Serializable]
    public struct SerializableVector3
    {
        public float x;
        public float y;
        public float z;

        public SerializableVector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector3(SerializableVector3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }

        public static implicit operator SerializableVector3(Vector3 v)
        {
            return new SerializableVector3(v.x, v.y, v.z);
        }
    }
}
