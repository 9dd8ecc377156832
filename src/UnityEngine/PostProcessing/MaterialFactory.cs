/*
 * Keeps one `Material` per shader name, created from `Shader.Find` on first request and returned
 * from the cache afterwards. `Dispose` destroys every cached material and empties the cache, so
 * the cache owns these materials. Callers should not destroy them or use them after disposal.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        private Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);
                if (shader == null)
                {
                    // A missing shader throws instead of caching null, so a later call looks it up
                    // again.
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
                }

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var material in m_Materials)
                GraphicsUtils.Destroy(material.Value);

            // After clearing, a later `Get` builds fresh materials.
            m_Materials.Clear();
        }
    }
}
