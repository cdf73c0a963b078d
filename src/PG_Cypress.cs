#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.Experimental;
#endif

using UnityEngine;


public class PG_Cypress : GeometryBase
{
    [System.Serializable]
    public class DataObject
    {
        public bool build = true;
        public int radialDivisions = 12;
        public int heightDivisions = 8;
    }

    [System.Serializable]
    public class LogData : DataObject
    {
        public Material material; 

        public float baseRadius = 0.5f;
        public float endRadius = 0.25f;
        public float height = 1f;
        public float bendingAngle = 10;
    }

    [System.Serializable]
    public class LeavesData : DataObject
    {
        public Material material;

        public float radius = 1.0f;
        public float verticalScale = 1.5f;
    }

    [System.Serializable]
    public class BezierData : DataObject
    {
        public float heigthLeaves = 5.0f;
        public float peakHandleLength = .5f;
        public float rimHandleLength = 1.25f;
        public float peakHandleAngle = 180f;
        public float rimHandleAngle = 180f;
    }

    public LogData logData;
    public LeavesData leavesData;
    public BezierData bezierData;

    public override Mesh BuildMesh()
    {
        MeshBuilder mBuilder = new MeshBuilder(2);
        PassData pData = new PassData();

        pData = BuildLog(mBuilder, pData, 0);
        pData = BuildLeaves(mBuilder, pData, 1);

        return mBuilder.CreateMeshSubMeshes();
    }

    public PassData BuildLog(MeshBuilder mBuilder, PassData pData, int indexSubMesh)
    {
        if (!logData.build)
            return null;

        pData = BuildFrustrum(mBuilder, pData.pos, pData.rot,   logData.height, logData.heightDivisions, logData.radialDivisions, 
                                                                logData.baseRadius, logData.endRadius, logData.bendingAngle, 
                                                                !leavesData.build, indexSubMesh);
        return pData;
    }

    public PassData BuildLeaves(MeshBuilder mBuilder, PassData pData, int indexSubMesh)
    {
        if (!leavesData.build || !logData.build)
            return null;

        if(!bezierData.build)
        {
            Vector3 offsetPosHemiSphere =  Vector3.up * logData.height * .1f;
            pData = BuildSphere(mBuilder, pData.pos - offsetPosHemiSphere, pData.rot, leavesData.radius, leavesData.radialDivisions, leavesData.heightDivisions, leavesData.verticalScale, indexSubMesh);
        }
        else
            pData = BuildTreeSectionBezier(mBuilder, pData, indexSubMesh);

        return pData;
    }

    public PassData BuildTreeSectionBezier(MeshBuilder mBuilder, PassData pData, int indexSubMesh)
    {
        float angle             = bezierData.peakHandleAngle * Mathf.Deg2Rad;
        Vector3 endPos          = new Vector3(0, bezierData.heigthLeaves, 0);
        Vector3 acuteHandle     = new Vector3(-Mathf.Cos(angle), Mathf.Sin(angle), 0);
        acuteHandle            *= bezierData.peakHandleLength;

        Vector3 startPos        = new Vector3(logData.endRadius, 0, 0);
        angle                   = bezierData.rimHandleAngle * Mathf.Deg2Rad;
        Vector3 obtuseHandle    = new Vector3(-Mathf.Cos(angle), Mathf.Sin(angle), 0);
        obtuseHandle           *= bezierData.rimHandleLength;        

        return BuildBezierCurve(    mBuilder, pData.pos, pData.rot, 
                                    bezierData.radialDivisions, bezierData.heightDivisions, 
                                    startPos, endPos, startPos + obtuseHandle, endPos + acuteHandle, 
                                    indexSubMesh);
    }
    public override Material[] BuildMaterials()
    {
        return new Material[] { logData.material, leavesData.material };
    }
}
