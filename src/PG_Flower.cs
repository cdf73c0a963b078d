/*
 * Builds a flower mesh with four submeshes: the stem, the disk, a ring of petals and a ring of
 * sepals, in that order. Each submesh uses the material at the same index in BuildMaterials.
 * BuildMesh must build the stem first, because the PassData it returns gives the position and
 * rotation where the disk and both rings are placed. If the stem is skipped, that PassData is null
 * and every later step returns early. Each petal is a curved strip whose bend and start angles
 * vary at random, so the mesh can differ on every rebuild.
 */
using UnityEngine;

/// <summary>
/// The sample must be attached to an object with a MeshFilter
/// and a MeshRenderer component, otherwise an error will occur.
/// </summary>
public class PG_Flower : GeometryBase
{
	#region Public Variables
	[System.Serializable]
	public class DataObject
	{
		public Material mat;
		public bool build = true;
	}

	[System.Serializable]
	public class StemData : DataObject
	{
		public float radius = 0.1f;
		public float height = 1f;
		public float bendAngle = -45f;
		public int radialDivisions = 8;
		public int heightDivisions = 4;
		public bool closeCylinder = false;
	}

	[System.Serializable]
	public class DiskData : DataObject
	{
		public float radius = 0.5f;
		public float vScale = 0.25f;
		public int radialDivision = 10;
		public int heightDivision = 10;
	}

	[System.Serializable]
	public class PetalData : DataObject
	{
		public float startAngle = 0;
		public float startAngleVariation = 0;
		public bool calculateWidthPetals = true;
		public float widthPetals = 0.25f;
		public float length = 0.3f;
		public float bendAngle = 90f;
		public float bendAngleVariation = 10f;
		public int numberPetals = 8;
		public int widthDivision = 8;
		public int lengthDivision = 8;
		public bool backFaces = true;
	}

	/// <summary>
	/// Sepals reuse PetalData, so they are built by the same ring code as the petals and only their
	/// settings differ.
	/// </summary>
	public StemData stemData;
	public DiskData diskData;
	public PetalData petalData;
	public PetalData sepalData;

	#endregion

	/// <summary>
	/// BuildMesh resets this field on every run; the Build methods each take a pData parameter that
	/// shadows it.
	/// </summary>
	private PassData pData;

	public override Mesh BuildMesh()
	{
		MeshBuilder meshBuilder = new MeshBuilder(4);
		pData = new PassData();
		//Build Objects
		pData = BuildStem(meshBuilder, pData, 0);
		// The disk's returned PassData is discarded, so both rings start from the stem's end and
		// not from the disk's.
		BuildDisk(meshBuilder, pData, 1);
		BuildPetalsRing(meshBuilder, pData, stemData.radius, petalData, 2);
		BuildPetalsRing(meshBuilder, pData, stemData.radius, sepalData, 3);

		//finally, Create a mesh object with Sub-meshes
		return meshBuilder.CreateMeshSubMeshes();
	}

	public override Material[] BuildMaterials()
	{
		return new Material[]{ stemData.mat, diskData.mat, petalData.mat, sepalData.mat };
	}

	public PassData BuildStem(MeshBuilder mBuilder, PassData pData, int indexSubMesh)
	{
		// A missing material counts the same as build being false, and the returned null stops all
		// later parts.
		if (!stemData.build || stemData.mat == null) return null;

		pData = BuildCylinder(mBuilder, pData.pos, pData.rot, stemData.radius, stemData.height, stemData.bendAngle, stemData.radialDivisions, stemData.heightDivisions, stemData.closeCylinder, indexSubMesh);
		return pData;
	}

	public PassData BuildDisk(MeshBuilder mBuilder, PassData pData, int indexSubMesh)
	{
		if (!diskData.build || diskData.mat == null || pData == null) return null;

		// The disk shrinks as the petals open: with startAngle 45 and radius 0.5, x is 0.5, scale
		// is 0.25 and r is 0.25, but r never drops below the stem radius.
		float x = Mathf.InverseLerp(0, 90, Mathf.Abs(petalData.startAngle));

		float scale = Mathf.Lerp(0, diskData.radius, x);

		float r = diskData.radius - scale <= stemData.radius ? stemData.radius : diskData.radius - scale;
		pData = BuildSphere(mBuilder, pData.pos, pData.rot, r, diskData.radialDivision, diskData.heightDivision, diskData.vScale, indexSubMesh);
		return pData;
	}

	void BuildPetalsRing(MeshBuilder meshBuilder, PassData pData, float radius, PetalData petalData, int indexSubMesh)
	{
		// Rings also need the stem's build flag, not just a non-null pData.
		if (!petalData.build || petalData.mat == null || !stemData.build || pData == null) return;

		for (int i = 0; i < petalData.numberPetals; i++)
		{
			// Petals are spaced evenly around the ring: 8 petals sit at 0, 45, 90 and so on up to
			// 315 degrees.
			float tMod = (360.0f * i) / (petalData.numberPetals);
			Quaternion newRot = pData.rot * Quaternion.Euler(0, tMod, 0);

			// Each petal base sits on a circle of the given radius around the stem's end, facing
			// outward along its own rotation.
			Vector3 petalPos = pData.pos + newRot * Vector3.forward * radius;

			float tempVariationBendAngle = Random.Range(-petalData.bendAngleVariation, petalData.bendAngleVariation);
			float tempSelectedBendAngle = petalData.bendAngle + tempVariationBendAngle;

			float tempVariationStartAngle = Random.Range(-petalData.startAngleVariation, petalData.startAngleVariation);
			float tempStartAngle = petalData.startAngle + tempVariationStartAngle;

			BuildSinglePetal(meshBuilder, petalPos, newRot, petalData, false, tempSelectedBendAngle, tempStartAngle, indexSubMesh);
		}
	}

	void BuildSinglePetal(MeshBuilder meshBuilder, Vector3 startingRadius, Quaternion rotation, PetalData petalData, bool isBackFace, float bendAngle, float startAngle, int indexSubMesh)
	{
		if (bendAngle == 0)
		{
			// The radius below is length divided by the angle, so a bend of zero would divide by
			// zero; a tiny bend gives a nearly flat petal.
			bendAngle = 0.01f;
		}

		float newAngleRad = bendAngle * Mathf.Deg2Rad;
		// The arc length stays equal to length: with length 0.3 and bend 90, the angle is 1.571
		// rad and the radius is about 0.191.
		float newRadius = petalData.length / newAngleRad;

		float stepSizeAngle = newAngleRad / petalData.lengthDivision;

		float tempStartAngleRad = startAngle * Mathf.Deg2Rad;

		// This offset is subtracted from every arc point, so row i = 0 lands exactly on
		// startingRadius.
		Vector3 newOffsetRadius = new Vector3(0, Mathf.Cos(tempStartAngleRad) * newRadius, Mathf.Sin(tempStartAngleRad) * newRadius);

		float flipFace = isBackFace ? -1 : 1;

		if (petalData.calculateWidthPetals)
		{
			// This writes into the shared settings object and overwrites the inspector value, e.g.
			// π·0.3/8 ≈ 0.118 for 8 petals.
			petalData.widthPetals = Mathf.PI * petalData.length / petalData.numberPetals;
		}

		for (int i = 0; i <= petalData.lengthDivision; i++)
		{
			float v = (1.0f / petalData.lengthDivision) * i;

			// sin(v·π) is zero at both ends and largest midway, which tapers the petal at its base
			// and tip. On the back face, the negative sign reverses the vertex order across each
			// row.
			float offsetWidth = petalData.widthPetals * Mathf.Sin(v * Mathf.PI) * flipFace;
			float offsetHalfWidht = -offsetWidth * 0.5f;

			Vector3 auxPos = new Vector3(0, Mathf.Cos(stepSizeAngle * i + tempStartAngleRad), Mathf.Sin(stepSizeAngle * i + tempStartAngleRad));
			Quaternion auxRot = Quaternion.Euler((stepSizeAngle * i + tempStartAngleRad) * Mathf.Rad2Deg, 0, 0);

			auxPos *= newRadius;
			auxPos -= newOffsetRadius;

			// The normal follows the arc's tilt at this row and flips for the back face.
			Vector3 normal = (rotation * (auxRot * Vector3.up)) * flipFace;

			for (int j = 0; j <= petalData.widthDivision; j++)
			{
				float offset = (offsetWidth / petalData.widthDivision) * j;
				float u = (1.0f / petalData.widthDivision) * j;

				// Across a row, offset + offsetHalfWidht runs from −width/2 to +width/2, centring
				// the petal on its axis.
				Vector3 newPos = startingRadius + rotation * (new Vector3(offset + offsetHalfWidht, auxPos.y, auxPos.z));
				Vector2 newUV = new Vector2(u, v);

				// The first row and the first column have no earlier neighbours in the grid, so
				// they are passed without a quad.
				bool buildQuad = (i > 0 && j > 0);

				BuildAdjacentQuadsGrid(meshBuilder, newPos, newUV, buildQuad, petalData.widthDivision + 1, normal, indexSubMesh);
			}
		}

		// The back face is built once by a single recursive call; that call passes isBackFace
		// true, so it does not recurse again.
		if (!isBackFace && petalData.backFaces)
		{
			BuildSinglePetal(meshBuilder, startingRadius, rotation, petalData, true, bendAngle, startAngle, indexSubMesh);
		}
	}
}
