using UnityEngine;
using UnityEngine.Assertions;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.Experimental;
#endif

public class PG_FirTree : GeometryBase
{
    [System.Serializable]
    public class DataObject
    {
        public bool build = true;
        public int radialDivisions = 12;
        public int heigthDivisions = 8;
    }

    [System.Serializable]
    public class LogData : DataObject
    {
        public Material material; 

        public float baseRadius = 0.5f;
        public float endRadius = 0.25f;
        public float height = 1f;
        public float bendingAngle = 15;
    }

    [System.Serializable]
    public class LeavesData : DataObject
    {
        public Material material;
        
        public float height = 6f;
        public float baseRadius = 1.75f;
        public int numberRings = 6;
    }

    [System.Serializable]
    public class BezierData : DataObject
    {
        public float peakHandleLength = .1f;
        public float rimHandleLength = .3f;
        public float peakHandleAngle = 30f;
        public float rimHandleAngle = 30f;
    }

    public LogData logData;
    public LeavesData leavesData;
    public BezierData bezierData;

    public override Mesh BuildMesh()
    {
        MeshBuilder mBuilder = new MeshBuilder(2);
        PassData pData = new PassData();

        pData = BuildLog(mBuilder, pData, 0);
        pData = BuildTree(mBuilder, pData, 1);

        return mBuilder.CreateMeshSubMeshes();
    }

    public override Material[] BuildMaterials()
    {
        return new Material[] { logData.material, leavesData.material };
    }
    public PassData BuildLog(MeshBuilder mBuilder, PassData pData, int indexSubMeshes)
    {
        if (!logData.build || logData.material == null)
            return null;

        pData = BuildFrustrum(mBuilder, pData.pos, pData.rot,   logData.height,     logData.heigthDivisions,    logData.radialDivisions, 
                                                                logData.baseRadius, logData.endRadius,              logData.bendingAngle, 
                                                                !leavesData.build,  indexSubMeshes);
        return pData;
    }

    public PassData BuildTree(MeshBuilder mBuilder, PassData pData, int indexSubMesh)
    {
        if (!leavesData.build || leavesData.material == null || !logData.build || pData == null)
            return null;

        float sectionHeigth         = leavesData.height / leavesData.numberRings;
        float sectionBendingFactor  = logData.bendingAngle / leavesData.numberRings;
        
        float sectionStartRadius    = leavesData.baseRadius;
        float sectionEndRadius      = logData.endRadius;

        if (!bezierData.build)
        {
            for (int i = 0; i < leavesData.numberRings; ++i)
            {
                if(i >=  leavesData.numberRings - 1)
                    sectionEndRadius = 0;
                
                sectionStartRadius = Mathf.Lerp(leavesData.baseRadius, logData.endRadius, (float) i / leavesData.numberRings);
                pData = BuildFrustrum(mBuilder, pData.pos, pData.rot, sectionHeigth, leavesData.heigthDivisions, leavesData.radialDivisions, 
                                                                        sectionStartRadius, sectionEndRadius, sectionBendingFactor, 
                                                                        true, indexSubMesh);
            }
        }
        else
        {
            for (int i = 0; i < leavesData.numberRings; ++i)
            {
                if(i >=  leavesData.numberRings - 1)
                    sectionEndRadius = 0;
                
                sectionStartRadius = Mathf.Lerp(leavesData.baseRadius, logData.endRadius, (float) i / leavesData.numberRings);

                pData = BuildTreeSectionBezier(mBuilder, pData, bezierData, sectionEndRadius, sectionHeigth, sectionStartRadius, indexSubMesh);
            }
        }

        return pData;
    }

    public PassData BuildTreeSectionBezier(MeshBuilder mBuilder, PassData pData, BezierData bezierData, float endRadius, float heigthSection, float startRadius, int indexSubMesh)
    {
        float angle             = bezierData.peakHandleAngle * Mathf.Deg2Rad;
        Vector3 endPos          = new Vector3(endRadius, heigthSection, 0);
        Vector3 acuteHandle     = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
        acuteHandle            *= bezierData.peakHandleLength;

        Vector3 startPos        = new Vector3(startRadius, 0, 0);
        angle                   = bezierData.rimHandleAngle * Mathf.Deg2Rad;
        Vector3 obtuseHandle    = new Vector3(-Mathf.Cos(angle), Mathf.Sin(angle), 0);
        obtuseHandle           *= bezierData.rimHandleLength;        

        PassData auxPdata = BuildBezierCurve(   mBuilder, pData.pos, pData.rot, 
                                                bezierData.radialDivisions, bezierData.heigthDivisions, 
                                                startPos, endPos, startPos + obtuseHandle, endPos + acuteHandle, 
                                                indexSubMesh);

        endPos.y           -= heigthSection;
        endPos.x           += logData.endRadius - endRadius;
        acuteHandle         = new Vector3(-acuteHandle.y, acuteHandle.x, 0);

        BuildBezierCurve(   mBuilder, pData.pos, pData.rot, 
                            bezierData.radialDivisions, bezierData.heigthDivisions, 
                            endPos, startPos, endPos + acuteHandle, startPos, 
                            indexSubMesh);

        pData.pos = auxPdata.pos;
        return pData;
    }
}
