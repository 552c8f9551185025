/*
 * Declares the option enums shared by the Mega deformation modifiers: axes, falloff, hose and
 * shape styles, interpolation, paint and weight channels, and job kinds. It also declares
 * MegaModContext, which bundles a bounding box, an offset, a modifier set and the GameObject they
 * act on.
 */
using UnityEngine;

public enum MegaAxis { X, Y, Z }
public enum MegaEffectAxis { X, Y, XY }
public enum MegaFallOff { Gauss, Linear, Point }
public enum MegaLinkSrc {Position, LocalPosition, Rotation, LocalRotation, Scale, DotRotation, Angle, RotationXY, RotationXZ, RotationYZ }
public enum MeshShapeType { Fill, Tube, Box, Ribbon}
public enum MegaHoseType { Round, Rectangle, DSection }
public enum MegaHoseSmooth {SMOOTHALL, SMOOTHNONE, SMOOTHSIDES, SMOOTHSEGS }
public enum MegaHandleType { Position, Free }
public enum MegaInterpMethod { None, Linear, Bez }
public enum MegaMeltMat { Ice, Glass, Jelly, Plastic, Custom }
public enum MegaRubberType { Custom, SoftRubber, HardRubber, Jelly, SoftLatex }
public enum MegaShapeEase { Linear, Sine}
public enum MegaRepeatMode {Loop, Clamp, PingPong}
public enum MegaNormalMethod {Unity, Mega}
public enum MegaJobType {Modifier, FaceNormalCalc, VertexNormalCalc, FaceTangentCalc, VertexTangentCalc}
public enum MegaIntegrator { Euler,	Verlet,	VerletTimeCorrected, MidPoint }
public enum MegaNormType {Normals, Vertices, Average}
public enum MegaBlendAnimMode {Replace, Additive}
public enum GizmoModeEnum { Arrows, Planes, Squares, Sphere }
public enum MegaAffect { X, Y, Z, XY, XZ, YZ, XYZ, None }
public enum MegaChannel { Red, Green, Blue, Alpha}
/// <summary>
/// None comes last, so Red to Alpha keep ordinals 0 to 3, the same as in MegaChannel.
/// </summary>
public enum MegaWeightChannel { Red, Green, Blue, Alpha, None}
public enum MegaPaintMode { Add, Subtract, Set, Multiply}
public enum MegaMorphAnimType {Bezier, Hermite }
public enum MegaVolumeType { Box, Sphere}
public enum MegaAlter { Offset, Scale, Both}
public enum MegaDeformType {Old,RayCast,NearPoint}

/// <summary>
/// Being a struct, a context is copied on assignment and when passed by value. Changing a copy's
/// Offset therefore leaves the original context's Offset as it was.
/// </summary>
public struct MegaModContext
{
	public MegaBox3		bbox;
	public Vector3		Offset;
	public MegaModifiers	mod;
	public GameObject	go;
}
