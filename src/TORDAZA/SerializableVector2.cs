/*
 * A pair of floats marked [Serializable] that converts implicitly to and from Unity's Vector2, one
 * component at a time, so either can be assigned where the other is expected.
 */
using System;
using UnityEngine;

namespace TORDAZA
{
    [Serializable]
    public struct SerializableVector2
    {
        public float x;
        public float y;

        public SerializableVector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(SerializableVector2 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator SerializableVector2(Vector2 v)
        {
            return new SerializableVector2(v.x, v.y);
        }
    }
}
