using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using NGO.Effect.Runtime.RenderFeature;
using NGO.Effect.Runtime.Volume;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Example
{
    // Does Unity's part for NgoRenderFeature on the stand-in (stubs/Unity): fills the renderer asset's shaders,
    // sets the main camera, Screen, Time and the volume stack, and runs the renderer's frames.
    public sealed class UnityHost
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly int CameraColorTargetId = Shader.PropertyToID("_CameraColorTexture");

        public UnityHost()
        {
            Camera.main = new Camera { scaledPixelWidth = 1920, scaledPixelHeight = 1080 };
            Screen.width = 1920;
            Time.time = 0f;
            // A fresh stack, so every component starts at its defaults until Set overrides it.
            VolumeManager.instance.stack = VolumeManager.instance.CreateStack();

            // As Unity's serializer does from the asset: each shader a placeholder named after its field.
            Feature = new NgoRenderFeature();
            var settings = typeof(NgoRenderFeature).GetFields(InstanceFields)
                .Where(field => field.IsDefined(typeof(SerializeField)))
                .Select(field => field.GetValue(Feature));
            foreach (var setting in settings)
            {
                foreach (var field in setting.GetType().GetFields(InstanceFields))
                {
                    // Only fields of exactly the Shader or ComputeShader type are filled; other
                    // fields keep what the feature gave them.
                    if (field.FieldType == typeof(Shader)) field.SetValue(setting, new Shader(field.Name));
                    if (field.FieldType == typeof(ComputeShader)) field.SetValue(setting, new ComputeShader(field.Name));
                }
            }
            // Create comes after the shaders are in place, so it can use them.
            Feature.Create();
        }

        public NgoRenderFeature Feature { get; }

        /// <summary>
        /// One renderer serves every frame; its Execute empties the pass queue, so each frame
        /// starts with no passes queued.
        /// </summary>
        public ScriptableRenderer Renderer { get; } = new ScriptableRenderer(CameraColorTargetId);

        // One frame for a camera: the feature adds its passes, the renderer runs them, the context keeps what they executed.
        public List<Command> RunFrame(Camera camera = null, bool postProcessEnabled = true, float deltaTime = 1f / 60f)
        {
            // Time advances before the passes run: with the default step, the first frame sees
            // time 1/60 (about 0.0167) and the second sees 2/60.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var renderingData = new RenderingData
            {
                cameraData = new CameraData { camera = camera ?? Camera.main, postProcessEnabled = postProcessEnabled }
            };
            // A new context per frame, so the returned list holds only this frame's commands.
            var context = new ScriptableRenderContext();
            Feature.AddRenderPasses(Renderer, ref renderingData);
            Renderer.Execute(context, ref renderingData);
            return context.commands;
        }

        // "Component.parameter=value": sets the stack's parameter with overrideState on, as a Volume that overrides it.
        public void Set(string assignment)
        {
            // Splitting at the first '=' only keeps any later '=' in the value; the name must be
            // exactly Component.parameter, so 'a.b.c=1' is rejected.
            var parts = assignment.Split('=', 2);
            var path = parts[0].Split('.');
            if (parts.Length != 2 || path.Length != 2)
            {
                throw new ArgumentException($"'{assignment}' is not Component.parameter=value");
            }

            // The component is found by case-sensitive name in the namespace and assembly of the
            // volume components; for example, 'Boxes' gives NGO.Effect.Runtime.Volume.Boxes.
            var type = typeof(SidePanel).Assembly.GetType($"{typeof(SidePanel).Namespace}.{path[0]}")
                ?? throw new ArgumentException($"no volume component '{path[0]}'");
            var component = VolumeManager.instance.stack.GetComponent(type);
            var parameter = type.GetField(path[1])?.GetValue(component) as VolumeParameter
                ?? throw new ArgumentException($"{path[0]} has no parameter '{path[1]}'");
            var property = parameter.GetType().GetProperty("value");
            try
            {
                // Setting through the value property keeps the parameter's clamping, so
                // HorizontalPixelSort.width=1000 is stored as 256.
                property.SetValue(parameter, Parse(property.PropertyType, parts[1]));
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw new ArgumentException($"{parts[0]}: '{parts[1]}' is not a {property.PropertyType.Name}: {e.Message}");
            }
            // overrideState is turned on only after the value was set, so a rejected assignment
            // leaves it unchanged.
            parameter.overrideState = true;
        }

        private static object Parse(Type type, string text)
        {
            if (type == typeof(float)) return Numbers(text, 1)[0];
            if (type == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(Mesh)) return new Mesh { name = text };

            if (type == typeof(Texture))
            {
                // Texture text is WxH with a lower-case x; for example, 64x32 gives a 64 by 32
                // Texture2D.
                var size = text.Split('x');
                if (size.Length != 2) throw new FormatException("expected WxH");
                return new Texture2D(int.Parse(size[0], CultureInfo.InvariantCulture), int.Parse(size[1], CultureInfo.InvariantCulture));
            }

            // Any type not matched above is read as a Color of four numbers; Vector2 and Vector3
            // take two and three.
            var v = Numbers(text, type == typeof(Vector2) ? 2 : type == typeof(Vector3) ? 3 : 4);
            if (type == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (type == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            return new Color(v[0], v[1], v[2], v[3]);
        }

        private static float[] Numbers(string text, int count)
        {
            // Invariant culture makes '.' the decimal point whatever the locale, and
            // NumberStyles.Float also accepts exponents such as 1e-3.
            var numbers = text.Split(',').Select(n => float.Parse(n, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            if (numbers.Length != count) throw new FormatException($"expected {count} comma-separated numbers");
            return numbers;
        }
    }
}
