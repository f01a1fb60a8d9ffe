/*
 * Checks three scene components. CombineChildren, after one host frame, merges a parent's child
 * meshes into one mesh per material and disables the parts' renderers. DrawerLine sets and clears
 * the two points of a LineRenderer. QuixoTimer counts down against Time.time. The mesh and line
 * tests run Host.Frame so the components are started before they are used or checked, while the
 * timer test sets Time.time directly between calls.
 */
using System.Linq;
using Quixo.Model;
using UnityEngine;
using Xunit;

namespace CubeGame.Tests
{
    /// <summary>Components a scene attaches, started by host/'s frame loop.</summary>
    public class ComponentTests : HostTest
    {
        /// <summary>
        /// Builds a one-triangle child under the parent, at the given local offset with no
        /// rotation. Its vertices are the origin, +x and +y in its own space, so each combined
        /// vertex can be worked out by hand.
        /// </summary>
        static GameObject child(GameObject parent, Material material, Vector3 at)
        {
            GameObject go = new GameObject("part");
            go.transform.parent = parent.transform;
            go.transform.localPosition = at;
            go.transform.localRotation = Quaternion.identity;
            Mesh mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up } };
            mesh.triangles = new[] { 0, 1, 2 };
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().material = material;
            return go;
        }

        [Fact]
        public void CombineChildrenMergesOneMeshPerMaterialAndHidesTheParts()
        {
            Material red = new Material { name = "red" }, blue = new Material { name = "blue" };
            GameObject parent = new GameObject("two materials");
            // The parent is moved and turned, yet the expected vertices below are the parts'
            // vertices in the parent's own space. The asserts would fail if the parent's pose were
            // baked into the merged mesh.
            parent.transform.position = new Vector3(10, 0, 0);
            parent.transform.rotation = Quaternion.Euler(0, 90, 0);
            GameObject[] parts = { child(parent, red, new Vector3(1, 0, 0)), child(parent, red, new Vector3(0, 2, 0)), child(parent, blue, new Vector3(0, 0, 3)) };
            parent.AddComponent<CombineChildren>();

            // Here every part shares one material, and the checks at the end expect the merged
            // mesh on this parent itself rather than on a new child.
            GameObject single = new GameObject("one material");
            child(single, red, Vector3.zero);
            child(single, red, new Vector3(0, 0, 1));
            single.AddComponent<CombineChildren>();
            Host.Frame();

            Assert.All(parts, p => Assert.False(p.renderer.enabled));
            // Merged meshes are found as MeshFilters in the parent's hierarchy named "Combined
            // mesh". Two red parts and one blue part give exactly two.
            GameObject[] combined = parent.GetComponentsInChildren(typeof(MeshFilter)).Select(c => c.gameObject).Where(g => g.name == "Combined mesh").ToArray();
            Assert.Equal(2, combined.Length);
            Mesh redMesh = combined.Single(g => g.renderer.material == red).GetComponent<MeshFilter>().mesh;
            Mesh blueMesh = combined.Single(g => g.renderer.material == blue).GetComponent<MeshFilter>().mesh;
            // The two red triangles are appended in order, giving indices 0 to 5. Worked: the part
            // at (1,0,0) gives vertex 1 = (1,0,0)+right = (2,0,0), and the part at (0,2,0) gives
            // vertex 5 = (0,2,0)+up = (0,3,0).
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, redMesh.triangles);
            Assert.True(redMesh.vertices[1] == new Vector3(2, 0, 0) && redMesh.vertices[5] == new Vector3(0, 3, 0), string.Join(" ", redMesh.vertices));
            // The blue part at (0,0,3) gives vertex 2 = (0,0,3)+up = (0,1,3).
            Assert.True(blueMesh.vertices[2] == new Vector3(0, 1, 3));

            // With one material the merge lands on the parent: 2 triangles of 3 vertices make 6.
            // Its renderer takes the shared red material and stays enabled.
            MeshFilter onItself = single.GetComponent<MeshFilter>();
            Assert.Equal(6, onItself.mesh.vertices.Length);
            Assert.Same(red, single.renderer.material);
            Assert.True(single.renderer.enabled);
        }

        [Fact]
        public void DrawerLineDrawsAndClearsItsTwoPoints()
        {
            GameObject go = new GameObject("line");
            LineRenderer line = go.AddComponent<LineRenderer>();
            DrawerLine drawer = go.AddComponent<DrawerLine>();
            // One frame starts the components before DrawLine is called.
            Host.Frame();
            drawer.DrawLine(new Vector3(1, 2, 3), new Vector3(4, 5, 6));
            Assert.True(line.GetPosition(0) == new Vector3(1, 2, 3) && line.GetPosition(1) == new Vector3(4, 5, 6));
            Assert.Equal(0.003f, line.startWidth);
            drawer.RemoveLine();
            // Clearing moves both points back to the origin instead of removing them.
            Assert.True(line.GetPosition(0) == Vector3.zero && line.GetPosition(1) == Vector3.zero);
        }

        [Fact]
        public void QuixoTimerCountsDownAndCollapsesAtZero()
        {
            QuixoTimer timer = new QuixoTimer();
            Time.time = 100f;
            timer.startTimer();
            // Started at 100 with 1300 seconds to run, 1299.8 seconds are left at 100.2 and read
            // as 1300, so the rest is rounded up to whole seconds.
            Time.time = 100.2f;
            Assert.Equal(1300f, timer.getRestSeconds());
            // At 1399.5 half a second is left, which still reads as 1, and the timer has not
            // collapsed.
            Time.time = 1399.5f;
            Assert.Equal(1f, timer.getRestSeconds());
            Assert.False(timer.isCollapsed());
            // Past the end, with 1400 seconds elapsed, the rest stays at 0 instead of going
            // negative, and the timer reports it has collapsed.
            Time.time = 1500f;
            Assert.Equal(0f, timer.getRestSeconds());
            Assert.True(timer.isCollapsed());
            // After a reset the count is back to the full 1300 at the same Time.time.
            timer.resetTimer();
            Assert.Equal(1300f, timer.getRestSeconds());
        }
    }
}
