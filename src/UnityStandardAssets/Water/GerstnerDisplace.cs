/*
 * Components that switch global shader keywords for water vertex displacement. Enabling one turns
 * WATER_VERTEX_DISPLACEMENT_ON on and OFF off, and disabling reverses that. Because keywords are
 * global, the last component enabled or disabled decides for every material. MeshContainer copies
 * a mesh's vertex and normal arrays so they can be edited and then written back with Update.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    [RequireComponent(typeof (WaterBase))]
    public class Displace : MonoBehaviour
    {
        public void Awake()
        {
            // Applies the keyword pair matching the enabled flag, so a component that starts
            // disabled still sets the OFF keyword.
            if(enabled)
                OnEnable();
            else
                OnDisable();
        }

        public void OnEnable()
        {
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
        }

        public void OnDisable()
        {
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
        }
    }

    [ExecuteInEditMode]
    [RequireComponent(typeof (WaterBase))]
    public class GerstnerDisplace : Displace { }

    public class MeshContainer
    {
        public Mesh mesh = null;
        public Vector3[] vertices;
        public Vector3[] normals;

        public MeshContainer(Mesh m)
        {
            mesh = m;
            vertices = m.vertices;
            normals = m.normals;
        }

        public void Update()
        {
            mesh.vertices = vertices;
            mesh.normals = normals;
        }
    }
}
