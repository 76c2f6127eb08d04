// Stand-in for the OBJ loader asset the app calls (class OBJLoader): reads an OBJ file's vertices
// and faces over several frames and hangs the mesh under a parent, coloured from its .mtl's Kd.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class OBJLoader
{
    const int linesPerFrame = 1000;

    public static IEnumerator loadOBJFileLoop(string shader, string path, GameObject parent, Action<GameObject> complete, Action<float> progress, Action<string, GameObject> error)
    {
        if (!File.Exists(path))
        {
            error("No OBJ file at " + path, parent);
            yield break;
        }
        var lines = File.ReadAllLines(path);
        var vertices = new List<Vector3>();
        var triangles = new List<int>();
        string library = null, material = null;
        for (int i = 0; i < lines.Length; i++)
        {
            var words = lines[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words.FirstOrDefault())
                {
                    case "v": vertices.Add(new Vector3(Number(words[1]), Number(words[2]), Number(words[3]))); break;
                    case "f": triangles.AddRange(Fan(words.Skip(1).Select(w => Corner(w, vertices.Count)).ToArray())); break;
                    case "mtllib": library = words[1]; break;
                    case "usemtl": material = words[1]; break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
            {
                error($"Malformed OBJ line {i + 1} in {path}: {lines[i]}", parent);
                yield break;
            }
            if ((i + 1) % linesPerFrame == 0)
            {
                progress((float)(i + 1) / lines.Length);
                yield return null;
            }
        }
        var model = new GameObject(Path.GetFileNameWithoutExtension(path));
        model.transform.SetParent(parent.transform, false);
        model.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray() };
        var look = new Material(Shader.Find(shader));
        if (library != null) look.color = Diffuse(Path.Combine(Path.GetDirectoryName(path), library), material) ?? look.color;
        model.AddComponent<MeshRenderer>().material = look;
        progress(1);
        complete(parent);
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>The vertex of a face corner (v, v/vt, v/vt/vn or v//vn), 1-based or counted back from the end.</summary>
    static int Corner(string word, int vertexCount)
    {
        int index = int.Parse(word.Split('/')[0], CultureInfo.InvariantCulture);
        index = index < 0 ? vertexCount + index : index - 1;
        if (index < 0 || index >= vertexCount) throw new IndexOutOfRangeException();
        return index;
    }

    /// <summary>A polygon as a fan of triangles around its first corner.</summary>
    static IEnumerable<int> Fan(int[] corners)
    {
        if (corners.Length < 3) throw new FormatException();
        return Enumerable.Range(1, corners.Length - 2).SelectMany(i => new[] { corners[0], corners[i], corners[i + 1] });
    }

    /// <summary>The Kd colour of the named material in an .mtl file, or null where there is none.</summary>
    static Color? Diffuse(string library, string material)
    {
        if (!File.Exists(library)) return null;
        string current = null;
        foreach (var words in File.ReadLines(library).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
        {
            if (words.Length > 1 && words[0] == "newmtl") current = words[1];
            if (words.Length > 3 && words[0] == "Kd" && (material == null || current == material))
                return new Color(Number(words[1]), Number(words[2]), Number(words[3]), 1);
        }
        return null;
    }
}
