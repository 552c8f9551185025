// Stand-in for Mega-Fiers (Chris West): the modifier components keep the values callers set; mesh
// deformation is rendering and is not rebuilt. MegaSoft2D holds real masses and steps them each
// frame.
using System.Collections.Generic;
using UnityEngine;

public class MegaBox3
{
    public Vector3 min;
    public Vector3 max;
}

// Holds the modifiers of one mesh.
public class MegaModifiers : MonoBehaviour
{
    public static bool ThreadingOn;
}

public class MegaModifier : MonoBehaviour
{
    public bool ModEnabled = true;
    public Vector3 gizmoPos = Vector3.zero;
    public Vector3 gizmoRot = Vector3.zero;
    public Vector3 gizmoScale = Vector3.one;
}

public class MegaBend : MegaModifier
{
    public float angle;
    public float dir;
}

public class MegaMorphChan
{
    public string mName = "";
    public float Percent;
}

// Morph targets: a channel's weight (0-100) set by SetPercent reads back through GetPercent.
public class MegaMorph : MonoBehaviour
{
    public List<MegaMorphChan> chanBank = new List<MegaMorphChan>();

    public void SetPercent(int i, float percent)
    {
        while (chanBank.Count <= i) chanBank.Add(new MegaMorphChan());
        chanBank[i].Percent = percent;
    }

    public float GetPercent(int i)
    {
        return i < chanBank.Count ? chanBank[i].Percent : 0f;
    }
}

public class Mass2D
{
    public Vector2 pos;
    public Vector2 last;
    public Vector2 vel;
    public Vector2 force;
    public float mass = 1f;

    public Mass2D(float mass, Vector2 pos)
    {
        this.mass = mass;
        this.pos = pos;
        last = pos;
    }
}

// A 2D soft body: its masses move each frame under gravity and the forces added to them (the
// springs of src/Spring2D.cs add theirs), by explicit Euler; forces are cleared after each step.
public class MegaSoft2D : MonoBehaviour
{
    public List<Mass2D> masses = new List<Mass2D>();
    public Vector2 gravity = Vector2.zero;
    public float airdrag = 0.999f;

    public void Step(float dt)
    {
        foreach (Mass2D m in masses)
        {
            m.last = m.pos;
            m.vel = (m.vel + (m.force / m.mass + gravity) * dt) * airdrag;
            m.pos += m.vel * dt;
            m.force = Vector2.zero;
        }
    }

    private void Update()
    {
        if (Time.deltaTime > 0f) Step(Time.deltaTime);
    }
}
