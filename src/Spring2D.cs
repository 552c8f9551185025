/*
 * Computes spring forces between two masses of a MegaSoft2D, picked by index, and adds them equal
 * and opposite to both masses. The three variants differ only in damping: relative velocity along
 * the spring, no damping, or the change of length since len.
 */
using UnityEngine;

public class BaryVert2D
{
	public int gx, gy;
	public Vector2 bary;
}

[System.Serializable]
public class Spring2D
{
	public int p1;
	public int p2;

	public float restLen;
	public float ks;
	public float kd;
	public float len;

	public Spring2D(int _p1, int _p2, float _ks, float _kd, MegaSoft2D mod)
	{
		p1 = _p1;
		p2 = _p2;
		ks = _ks;
		kd = _kd;
		// Rest length is the distance at construction, so a new spring exerts no stretch force;
		// masses at (0,0) and (3,4) give 5.
		restLen = Vector2.Distance(mod.masses[p1].pos, mod.masses[p2].pos);
		len = restLen;
	}

	public void doCalculateSpringForce(MegaSoft2D mod)
	{
		Vector2 Lo = mod.masses[p1].pos - mod.masses[p2].pos; // difference between points
		float Ll = Lo.magnitude; // Actual length of spring
		if ( Ll == 0.0f )
			return;

		// Calculate and apply magnitude of spring to vertices
		float Ms = (Ll - restLen) * ks;

		// velocity of a particle p1 relative to front one particle
		Vector2 deltaV = mod.masses[p1].vel - mod.masses[p2].vel;
		// Magnitude of retarding force
		float Mr = (Vector2.Dot(deltaV, Lo) * kd) / Ll;

		Vector2 dir = Lo * (1.0f / Ll);
		// Ignoring damping, a stretched spring pulls p1 toward p2 and p2 toward p1.
		dir *= -(Ms + Mr);

		mod.masses[p1].force += dir;
		mod.masses[p2].force -= dir;
	}

	public void doCalculateSpringForce1(MegaSoft2D mod)
	{
		Vector2 diff = mod.masses[p1].pos - mod.masses[p2].pos;
		if ( diff != Vector2.zero )
		{
			float cd = diff.magnitude;
			diff = diff.normalized;

			Vector2 resDir = -ks * ((cd - restLen) * diff);

			mod.masses[p1].force += resDir;
			mod.masses[p2].force -= resDir;

			// doCalculateSpringForce2 reads len in its damping term.
			len = cd;
		}
	}

	public void doCalculateSpringForce2(MegaSoft2D mod)
	{
		Vector2 diff = mod.masses[p1].pos - mod.masses[p2].pos;

		float cd = diff.magnitude;
		if ( cd == 0.0f )
			return;
		float s1 = (cd - restLen) * ks;

		float vdif = cd - len;
		float dampTerm = (vdif * kd) / cd;
		len = cd;

		Vector2 dir = diff * (1.0f / cd);
		dir *= -(s1 + dampTerm);

		mod.masses[p1].force += dir;
		mod.masses[p2].force -= dir;
	}
}
