/*
 * Holds a shape's type, radius, length, box size and color on a component that also runs in edit
 * mode.
 */
using System;
using UnityEngine;

namespace TORDAZA{
	[ExecuteInEditMode]
	public class Measures : MonoBehaviour{
		public enum Type{
            Sphere = 1,
			Box = 2,
			Taper = 3,
			Circle = 4
		};
		
		public float radius;
		public float length;
		public Type type = Type.Sphere;
		public Vector3 size = Vector3.one;
		public Color color = Color.yellow;
	}
}
