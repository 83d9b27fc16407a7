/*
 * Builds a flat sector mesh whose outer edge follows the square of half-size radius, and shows it
 * both as the renderer's mesh and as editor gizmo lines. The component asks its nested
 * SectorMeshCreator for the mesh. The creator rebuilds only when the radius or either angle has
 * moved by at least one precision step, and otherwise hands back the last mesh it built. Awake
 * must run before CreateMesh, setColor or activeChange, because it fetches the filter and renderer
 * and gives the renderer its own copy of materialPrefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldario
{
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class CricularMesh : MonoBehaviour
    {
        public Material materialPrefab;

        public float radius = 1.0f;

        [Range(0f,360f)]
        public float angleDegree = 100f;

        /// <summary>
        /// Angle changes count only when the difference times this value truncates to a non-zero
        /// int, so 1000 ignores changes under 0.001 degrees.
        /// </summary>
        public int angleDegreePrecision = 1000;

        /// <summary>
        /// Same change threshold as angleDegreePrecision, applied to radius.
        /// </summary>
        public int radiusPrecision = 1000;
        
        // 以角度为单位，从正 x 轴开始逆时针算
        [Range(0f, 360f)]
        public float startAngleDegree;
        MeshFilter meshFilter;
        MeshRenderer meshRenderer;

        private SectorMeshCreator creator = new SectorMeshCreator();

        void Awake(){
            meshFilter = GetComponent<MeshFilter>();
            meshRenderer = GetComponent<MeshRenderer>();
            // Copying the prefab gives this object its own material, so setColor tints only this
            // mesh.
            meshRenderer.material = new Material(materialPrefab);
            // The mesh is built in local XY; this rotation maps local X to the parent's −X and
            // local Y to −Z, laying the sector flat in the XZ plane.
            transform.localRotation = Quaternion.Euler(new Vector3(90f, 180f, 0f));
        }

        public void CreateMesh()
        {
            // May assign the same cached mesh object again when the parameters have not changed
            // enough.
            meshFilter.mesh = creator.CreateMesh(radius, startAngleDegree, angleDegree, angleDegreePrecision, radiusPrecision);
        }

        /// <summary>
        /// Gray outline for every instance; OnDrawGizmosSelected redraws it green for the selected
        /// one.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.gray;
            DrawMesh();
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            DrawMesh();
        }

        private void DrawMesh()
        {
            // Shares the creator and its cache with CreateMesh, so editor repaints reuse one mesh
            // until the parameters change.
            Mesh mesh = creator.CreateMesh(radius, startAngleDegree, angleDegree, angleDegreePrecision, radiusPrecision);
            int[] index = mesh.triangles;
            // Each run of three indices is one triangle. Its three edges are drawn after mapping
            // the vertices through this transform, so the wireframe follows the rotation set in
            // Awake.
            for (int i = 0; i < index.Length; i += 3)
            {
                 Gizmos.DrawLine(convert2World(mesh.vertices[index[i]]), convert2World(mesh.vertices[index[i + 1]]));
                 Gizmos.DrawLine(convert2World(mesh.vertices[index[i]]), convert2World(mesh.vertices[index[i + 2]]));
                 Gizmos.DrawLine(convert2World(mesh.vertices[index[i + 1]]), convert2World(mesh.vertices[index[i + 2]]));
            }
        }

        private Vector3 convert2World(Vector3 src)
        {
            return transform.TransformPoint(src);
        }

        public void setColor(string color){
            // The code "999" gives fully transparent black; any other string is looked up through
            // ColorDirectory.GetColor.
            if (color == "999")
            {
                meshRenderer.material.color = new Color(0, 0, 0, 0);
            }
            else
            {
                meshRenderer.material.color = ColorDirectory.GetColor(color);
            }
        }

        public void activeChange(bool value){
            // Only the renderer is toggled, so the object and this component keep running.
            meshRenderer.enabled = value;
        }


        /// <summary>
        /// Builds fan meshes for sectors and keeps the last one together with the radius and angles
        /// it was built from.
        /// </summary>
        private class SectorMeshCreator
        {
            private float radius;

            private float startAngleDegree;

            private float angleDegree;

            private Mesh cacheMesh;

            public Mesh CreateMesh(
                float radius,
                float startAngleDegree,
                float angleDegree,
                int angleDegreePrecision,
                int radiusPrecision)
            {
                bool isValid = checkDiff(
                    radius,
                    startAngleDegree,
                    angleDegree,
                    angleDegreePrecision,
                    radiusPrecision);

                if (isValid)
                {
                    Mesh mesh = Create(
                        radius,
                        startAngleDegree,
                        angleDegree);

                    if (mesh != null)
                    {
                        // The cache and the stored parameters are updated together, so later
                        // change checks compare against the mesh that is actually returned.
                        cacheMesh = mesh;

                        this.radius = radius;

                        this.startAngleDegree = startAngleDegree;

                        this.angleDegree = angleDegree;
                    }
                }

                // When nothing changed, this returns the previous mesh instance, so every caller
                // shares it.
                return cacheMesh;
            }
            
            /// <summary>
            /// 计算线与矩形的交点，并以圆点为起点，归一化，返回结果
            /// </summary>
            /// <param name="angle">直线与正 x 的夹角</param>
            private Vector3 CalcPoint(float angle)
            {
                // Finds where the ray at this angle meets the square from (−1,−1) to (1,1). Each
                // 90-degree band centred on an axis fixes one coordinate at ±1, and the tangent
                // gives the other. For 30 the result is (1, 0.577, 0), and for 300 it is (0.577,
                // −1, 0).
                angle %= 360;

                if (angle == 0)
                {
                    return new Vector3(1, 0, 0);
                }
                if (angle == 180)
                {
                    return new Vector3(-1, 0, 0);
                }

                if (angle <= 45 || angle > 315)
                {
                    return new Vector3(1, Mathf.Tan(angle * Mathf.Deg2Rad), 0);
                }
                    
                if (angle <= 135)
                {
                    return new Vector3(1 / Mathf.Tan(angle * Mathf.Deg2Rad), 1, 0);
                }

                if (angle <= 225)
                {
                    return new Vector3(-1, -Mathf.Tan(angle * Mathf.Deg2Rad), 0);
                }

                return new Vector3(-1 / Mathf.Tan(angle * Mathf.Deg2Rad), -1, 0);
            }

            private Mesh Create(float radius, float startAngleDegree, float angleDegree)
            {
                // A start of 360 is treated as 0, so the corner tests below work the same as in
                // the 0 case.
                if (startAngleDegree == 360)
                {
                    startAngleDegree = 0;
                }

                Mesh mesh = new Mesh();
                
                List<Vector3> points = new List<Vector3>();

                // Vertex 0 is the centre, and every triangle fans out from it.
                points.Add(Vector3.zero);

                points.Add(CalcPoint(startAngleDegree));

                float[] keyAngle = new float[] { 45, 135, 225, 315 };

                Vector3[] keyPoints = new Vector3[]
                {
                    new Vector3(1, 1, 0),
                    new Vector3(-1, 1, 0),
                    new Vector3(-1, -1, 0),
                    new Vector3(1, -1, 0)
                };

                // A corner is added when it lies strictly after the start and strictly less than
                // angleDegree beyond it. The second loop repeats the test one turn later, so
                // sectors that cross 0 degrees keep their corners. For start 30 and angle 100,
                // only the 45-degree corner is added, since 135 − 30 = 105 is not below 100.
                for (int i = 0; i < keyAngle.Length; ++i)
                {
                    if (startAngleDegree < keyAngle[i] && keyAngle[i] - startAngleDegree < angleDegree)
                    {
                        points.Add(keyPoints[i]);
                    }
                }

                for (int i = 0; i < keyAngle.Length; ++i)
                {
                    if (startAngleDegree < keyAngle[i] + 360 && keyAngle[i] + 360 - startAngleDegree < angleDegree)
                    {
                        points.Add(keyPoints[i]);
                    }
                }

                // The end edge point; angles past 360 are wrapped inside CalcPoint.
                points.Add(CalcPoint(startAngleDegree + angleDegree));

                Vector3[] vertices = new Vector3[points.Count];

                Vector2[] uv = new Vector2[vertices.Length];

                // Positions are scaled by radius, while the UVs map the unscaled square [−1,1]
                // onto [0,1].
                for (int i = 0; i < vertices.Length; ++i)
                {
                    vertices[i] = points[i] * radius;
                    uv[i] = new Vector2(points[i].x * 0.5f + 0.5f, points[i].y * 0.5f + 0.5f);
                }

                // n vertices give n−2 triangles. Each triangle is (0, next+1, next), joining the
                // centre to two neighbouring edge points. With start 30 and angle 100 the four
                // vertices give (0,2,1) and (0,3,2).
                int[] index = new int[(vertices.Length - 2) * 3];

                for (int i = 0, next = 1; i < index.Length; i += 3, ++next)
                {
                    index[i] = 0;
                    index[i + 2] = next;
                    index[i + 1] = next + 1;
                }

                mesh.vertices = vertices;
                mesh.triangles = index;
                mesh.uv = uv;
                return mesh;
            }


            //判断参数是否有变化
            private bool checkDiff(
                float radius,
                float startAngleDegree,
                float angleDegree,
                int angleDegreePrecision,
                int radiusPrecision)
            {
                // Each difference is scaled and truncated toward zero. At precision 1000 a change
                // of 0.0005 degrees gives 0 and keeps the cache, while 0.002 gives 2 and forces a
                // rebuild.
                return ((int)((startAngleDegree - this.startAngleDegree) * angleDegreePrecision) != 0)
                    || ((int)((angleDegree - this.angleDegree) * angleDegreePrecision)) != 0
                    || ((int)((radius - this.radius) * radiusPrecision)) != 0;
            }
        }
    }
}
