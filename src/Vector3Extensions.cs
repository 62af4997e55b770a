/*
 * Returns a copy of the vector with only y replaced.
 */
using UnityEngine;

public static class Vector3Extensions {
	public static Vector3 MoveYTo(this Vector3 v, float y){
		v.y = y;
		return v;
	}
}
