/*
 * Maps between a path's waypoints, its trenches and world positions. Trenches are matched against
 * Points by reference in PointToTrenchIndex and TrenchToPointIndex, but by exact x position in
 * IsPointIsTrench and PositionToTrenchIndex.
 */
using UnityEngine;

public class WaypointsHelperCtrl : MonoBehaviour
{
	public Transform StartPoint, EndPoint;
	public Transform[] Points;
	public Transform[] Trenches;

	void Start ()
	{
	}

	void Update ()
	{

	}

	public int PointToTrenchIndex(int pointIndex)
	{
		// This returns -1 when the point is not one of the trench Transforms.
		int result = -1;
		Transform point = this.Points [pointIndex];
		for (int i = 0; i < this.Trenches.Length; i++) {
			if (point == this.Trenches[i]) {
				result = i;
				break;
			}
		}

		return result;
	}

	public int TrenchToPointIndex(int trenchindex)
	{
		// A trench missing from Points yields 0, which looks the same as point 0.
		int result = 0;
		Transform trench = this.Trenches [trenchindex];
		for (int i = 0; i < this.Points.Length; i++) {
			if (trench == this.Points[i]) {
				result = i;
				break;
			}
		}

		return result;
	}

	public int PositionToPointIndex(Vector3 position, bool forEnemy)
	{
		int result = -1;
		for (int i = 0; i < this.Points.Length; i++) {
			if (forEnemy) {
				// For enemies the first point at or beyond x is used, and for user units the last
				// point at or before x. With point x values [0,5,10] and x 7, an enemy gets 2 and
				// a user unit gets 1; -1 means no match.
				if (this.Points [i].position.x >= position.x) {
					result = i;
					break;
				}
			} else {
				if (this.Points [i].position.x <= position.x) {
					result = i;
				}
			}
		}

		return result;
	}

	public int PositionToTrenchIndex(Vector3 position)
	{
		int result = -1;
		for (int i = 0; i < this.Trenches.Length; i++) {
			// Exact float equality is used, and when several trenches share that x the last one
			// wins.
			if (this.Trenches[i].position.x == position.x) {
				result = i;
			}
		}

		return result;
	}

	public bool IsPointIsTrench(int pointIndex)
	{
		for (int i = 0; i < this.Trenches.Length; i++) {
			if (this.Trenches [i].position.x == this.Points [pointIndex].position.x) {
				return true;
			}
		}

		return false;
	}
}
