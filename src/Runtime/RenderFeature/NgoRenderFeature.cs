/*
 * Builds the three passes from their serialized settings in Create. Each frame it sets each pass
 * up with the renderer and enqueues it, always as post effect, then mesh, then side panel. Dispose
 * releases all three. Create must run before AddRenderPasses or Dispose, because both use the pass
 * fields that only Create fills.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace NGO.Effect.Runtime.RenderFeature
{
    public sealed class NgoRenderFeature : ScriptableRendererFeature
    {
        [SerializeField] private NgoPostEffectPassSetting postEffectPassSetting = new NgoPostEffectPassSetting();
        [SerializeField] private NgoMeshPassSetting meshPassSetting = new NgoMeshPassSetting();
        [SerializeField] private NgoSidePanelPassSetting sidePanelPassSetting = new NgoSidePanelPassSetting();

        private NgoPostEffectRenderPass _postEffectRenderPass;
        private NgoMeshRenderPass _meshRenderPass;
        private NgoSidePanelPass _sidePanelPass;

        public override void Create()
        {
            _postEffectRenderPass = new NgoPostEffectRenderPass(postEffectPassSetting);
            _meshRenderPass = new NgoMeshRenderPass(meshPassSetting);
            _sidePanelPass = new NgoSidePanelPass(sidePanelPassSetting);
        }

        public override void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData)
        {
            // Setup comes before EnqueuePass for each pass. The renderer runs its queue sorted by
            // renderPassEvent, so enqueue order only decides among passes that share an event.
            _postEffectRenderPass.Setup(renderer);
            renderer.EnqueuePass(_postEffectRenderPass);
            _meshRenderPass.Setup(renderer);
            renderer.EnqueuePass(_meshRenderPass);
            _sidePanelPass.Setup(renderer);
            renderer.EnqueuePass(_sidePanelPass);
        }

        protected override void Dispose(bool disposing)
        {
            _postEffectRenderPass.Dispose();
            _meshRenderPass.Dispose();
            _sidePanelPass.Dispose();
        }
    }
}
