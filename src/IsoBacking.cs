/*
 * Merges many sprites into one Unity mesh so they draw through a single renderer. bakeSprite and
 * bakeIsoObject record each sprite's placed vertices, uvs and triangles as a BackingNode.
 * finishBaking sorts the nodes by depth, joins them into shared arrays and uploads the mesh. Each
 * node remembers its vertex range in the shared color array, so SetColor can recolor it after
 * baking, and Update pushes the change to the mesh. SetColor needs finishBaking to have run,
 * because it writes into the arrays that finishBaking allocates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IsoBacking : MonoBehaviour {

    public MeshRenderer meshRen;
    public MeshFilter meshFilter;

    List<BackingNode> nodes = new List<BackingNode>();

    Vector2[] uv_arr;
    Vector3[] vertices_arr;
    int[] tris_arr;
    Color[] colors_arr;
    bool colorsDirty;

    Mesh mesh;
    Texture texture;

    void Awake()
    {
        mesh = new Mesh();
    }

    public void Destroy()
    {
        nodes.Clear();
        uv_arr = null;
        vertices_arr = null;
        tris_arr = null;
        colors_arr = null;
    }

    /// <summary>
    /// Orders nodes by descending z, so the node with the largest z gets the lowest vertex and
    /// triangle indices.
    /// </summary>
    static Comparison<BackingNode> comparison = (x, y) =>
    {
        return y.z.CompareTo(x.z);
    };
    

    public class BackingNode
    {
        public float z;

        public Vector2[] uv;
        public Vector3[] vertices;
        public int[] tris;

        /// <summary>
        /// The node's start index and vertex count in the combined arrays, assigned by
        /// finishBaking.
        /// </summary>
        public int VerticeFirst;
        public int VerticeCount;

        public IsoBacking parent;

        public void SetColor(Color color)
        {
            if (parent != null)
            {
                for(int i = 0; i < VerticeCount; i++)
                {
                    parent.colors_arr[i + this.VerticeFirst] = color;
                }
                parent.colorsDirty = true;
            }
        }
    }

    public void finishBaking()
    {
        nodes.Sort(comparison);

        int vertices_len = 0;
        int tris_len = 0;

        int nodesCount = nodes.Count;

        for(int i = 0; i < nodesCount; i++)
        {
            BackingNode node = nodes[i];
            vertices_len += node.vertices.Length;
            tris_len += node.tris.Length;
        }

        uv_arr = new Vector2[vertices_len];
        tris_arr = new int[tris_len];
        vertices_arr = new Vector3[vertices_len];
        colors_arr = new Color[vertices_len];
        int tris_index = 0;

        int vertice_index = 0;

        for (int i = 0; i < nodesCount; i++)
        {
            BackingNode node = nodes[i];
            node.VerticeFirst = vertice_index;
            node.VerticeCount = node.vertices.Length;

            // Triangle indices are local to each node, so each one is offset by the node's first
            // vertex; for example, a node placed after a 4-vertex node maps its index 0 to 4.
            for (int j = 0; j < node.tris.Length; j++)
            {
                tris_arr[tris_index++] = node.tris [j] + vertice_index;
            }

            // The loop runs over the uv count, so it depends on each node having as many uvs as
            // vertices.
            for (int j = 0; j < node.uv.Length; j++)
            {
                int v = vertice_index++;
                uv_arr [v] = node.uv [j];
                vertices_arr [v] = node.vertices [j];
                colors_arr [v] = Color.white;
            }
        }

        // 16-bit indices cannot address more vertices than this, so larger meshes switch to 32-bit
        // indices.
        if (vertices_len > 65535)
            mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        mesh.vertices = vertices_arr;
        mesh.uv = uv_arr;
        mesh.triangles = tris_arr;
        mesh.colors = colors_arr;

        // Only the texture of the most recently baked sprite is bound, so every baked sprite has
        // to come from that one texture.
        meshRen.material.SetTexture ("_MainTex", texture);

        mesh.RecalculateBounds();
        meshFilter.mesh = mesh;
    }

    public BackingNode bakeSprite(Sprite sp, Vector3 pos, bool flipX, bool flipY) {
        texture = sp.texture;

        var node = new BackingNode();
        node.uv = sp.uv;
        Vector2[] vertices = sp.vertices;
        Vector3[] verticesV3 = new Vector3[vertices.Length];
        ushort[] tris = sp.triangles;
        int[] trisInt = new int[tris.Length];

        var dx = 1.0f;
        var dy = 1.0f;
        if (flipX)
            dx *= -1;
        if (flipY)
            dy *= -1;
        for (int i = 0; i < vertices.Length; i++)
        {
			// Flipping negates the sprite's local coordinates before the position is added, which
			// mirrors the sprite around its own pivot.
			verticesV3[i] = new Vector3(vertices[i].x * dx, vertices[i].y * dy, 0) + pos;
        }

        for (int i = 0; i < tris.Length; i++)
        {
            trisInt[i] = tris[i];
        }

        node.tris = trisInt;
        node.vertices = verticesV3;
        node.z = pos.z;

        node.parent = this;

        nodes.Add(node);
        return node;
    }


    public void bakeIsoObject(SerObject iso)
    {
        // An object that already has a node is skipped, so calling this again does not duplicate
        // its geometry.
        if (iso.bakedNode != null)
            return;

        Vector3 pos = Isometry.Isometric.IsoToScreen(iso.position);
        pos.z = Isometry.HeuristicSorting.getZCoordinate(iso.sortingAnchor, iso.size, iso.position);
        Sprite sp = MapConfig.Instance.mapSprites.getValue(iso.getCurrentSpriteName());
        iso.bakedNode = bakeSprite(sp, pos, iso.flipX, iso.flipY);
    }

    void Update()
    {
        if (colorsDirty)
        {
            colorsDirty = false;
            mesh.colors = colors_arr;
        }
    }
}
