/*
 * Serializable pair of a message transform type and a scene Transform.
 */
using System;
using UnityEngine;

[Serializable]
public class MsgDesignerTransform
{
    public MsgTransgromType type;
    public Transform trans;
}
