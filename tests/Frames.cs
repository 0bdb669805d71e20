/*
 * Helpers the effect tests share. Host builds a UnityHost and applies each setting in turn, and
 * the extension methods read a frame's commands as newline-joined text, by command name, or for
 * the mesh of its first DrawMesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NGO.Effect.Example;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

// The stand-in's Camera.main, Time and volume stack are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NGO.Effect.Tests
{
    internal static class Frames
    {
        public static UnityHost Host(params string[] settings)
        {
            var host = new UnityHost();
            foreach (var setting in settings) host.Set(setting);
            return host;
        }

        public static string Text(this IEnumerable<Command> frame) => string.Join("\n", frame);

        /// <summary>
        /// Searches each fragment from just past the previous match, so the fragments must occur in
        /// the given order without overlapping, with any text between them. For example, "ab", "c"
        /// pass on "xabyc", but "c", "ab" fail.
        /// </summary>
        public static void AssertInOrder(IEnumerable<Command> frame, params string[] expected)
        {
            var text = frame.Text();
            var at = 0;
            foreach (var fragment in expected)
            {
                var found = text.IndexOf(fragment, at, StringComparison.Ordinal);
                Assert.True(found >= 0, $"'{fragment}' not found after {at} in:\n{text}");
                at = found + fragment.Length;
            }
        }

        public static Command[] Named(this IEnumerable<Command> frame, string name) => frame.Where(c => c.Name == name).ToArray();

        /// <summary>
        /// Takes the first DrawMesh command's first argument as the mask mesh, and throws if the
        /// frame has no DrawMesh.
        /// </summary>
        public static Mesh MaskMesh(this IEnumerable<Command> frame) => (Mesh)frame.Named("DrawMesh")[0].Args[0];
    }
}
