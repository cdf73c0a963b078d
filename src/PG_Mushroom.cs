/*
 * Builds a mushroom mesh with two submeshes: a bent cylinder for the stem and a cap made from two
 * Bézier curves. The cap is placed at the PassData the stem returns, so the stem must be built
 * first. If either build flag is false or the stem material is missing, the cap is skipped too.
 */
using UnityEngine;

/// <summary>
/// The sample must be attached to an object with a MeshFilter
/// and a MeshRenderer component, otherwise an error will occur.
/// </summary>
public class PG_Mushroom : GeometryBase
{
	#region Public Variables
	[System.Serializable]
	public class DataObject
	{
		public bool build = true;
		public int radialDivisions = 12;
		public int heightDivisions = 8;
	}

	[System.Serializable]
	public class StemData : DataObject
	{
		public Material material;
		public float stemRadius = 0.25f;
		public float stemHeight = 2.0f;
		public float stemBendingAngle = 15f;
	}

	[System.Serializable]
	public class CapData : DataObject
	{
		public Material material;
		public float capRadius = 1.0f;
		public float capHeight = 1.0f;
		public float capThickness = 0.2f;
	}

	[System.Serializable]
	public class BezierData
	{
		public float capPeakHandleAngle = 0;
		public float capPeakHandleLength = 0.1f;
		public float capRimHandleLength = 0.3f;
		public float capRimHandleAngle = 30;
	}
	
	public StemData stemData;
	public CapData capData;
	public BezierData bezierData;
	#endregion

	public override Mesh BuildMesh()
	{
		MeshBuilder meshBuilder = new MeshBuilder(2);
		PassData pData = new PassData();
		//Build Objects
		pData = BuildStem(meshBuilder, pData, 0);
		pData = BuildCap(meshBuilder, pData, 1);

		//finally, Create a mesh object with Sub-meshes
		return meshBuilder.CreateMeshSubMeshes();
	}

	public override Material[] BuildMaterials()
	{
		return new Material[]{ stemData.material, capData.material };
	}

	public PassData BuildStem(MeshBuilder mBuilder, PassData pData, int indexSubMesh)
	{
		// Both build flags are checked here, so turning off the cap removes the stem as well.
		if (stemData.material == null || !stemData.build || !capData.build) return null;

		pData = BuildCylinder(mBuilder, pData.pos, pData.rot, stemData.stemRadius, stemData.stemHeight, stemData.stemBendingAngle, 
			stemData.radialDivisions, stemData.heightDivisions, false, indexSubMesh);

		return pData;
	}

	public PassData BuildCap(MeshBuilder mBuilder, PassData pData, int indexSubMesh)
	{
		if (capData.material == null || !stemData.build || !capData.build || pData == null) return null;

		// With the defaults, the peak is at (0,1,0) and the rim at (1,−0.8,0); all control points
		// lie in the XY plane.
		Vector3 mainPeakStart = new Vector3(0, capData.capHeight, 0);
		Vector3 mainRimStart = new Vector3(capData.capRadius, -capData.capHeight + capData.capThickness, 0);

		float angleRad = bezierData.capPeakHandleAngle * Mathf.Deg2Rad;
		Vector3 peakTangent = new Vector3(Mathf.Cos(angleRad), Mathf.Sin(angleRad), 0);
		peakTangent *= bezierData.capPeakHandleLength;
		
		float rimTangentAngleRad = bezierData.capRimHandleAngle * Mathf.Deg2Rad;
		Vector3 rimHandle = new Vector3(Mathf.Cos(rimTangentAngleRad), Mathf.Sin(rimTangentAngleRad), 0);
		rimHandle *= bezierData.capRimHandleLength;

		BuildBezierCurve(mBuilder, pData.pos, pData.rot, 
			capData.radialDivisions, capData.heightDivisions, mainRimStart, mainPeakStart, mainRimStart + rimHandle, mainPeakStart + peakTangent, indexSubMesh);

		// The second curve uses the same rim point, with the peak lowered by capThickness (to 0.8
		// with the defaults), which gives the cap its inner surface. Its rim and peak arguments
		// are passed in swapped order compared with the first call.
		mainPeakStart.y -= capData.capThickness;
		// This turns the rim handle 90 degrees counterclockwise in XY: at 30 degrees and length
		// 0.3, (0.26, 0.15) becomes (−0.15, 0.26).
		rimHandle = new Vector3(-rimHandle.y, rimHandle.x, 0);

		BuildBezierCurve(mBuilder, pData.pos, pData.rot, capData.radialDivisions, capData.heightDivisions, 
			mainPeakStart, mainRimStart, mainPeakStart + peakTangent, mainRimStart + rimHandle, indexSubMesh);

		return pData;
	}
	
}
