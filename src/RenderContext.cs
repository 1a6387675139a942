/*
 * Bundles the renderer, geometry factory, resource pool and billboard textures so they travel
 * together as one object; the fields are readonly and are set once.
 */
using SlimEngine;

internal sealed class RenderContext {
    public readonly Renderer Renderer;
    public readonly GeometryFactory GeometryFactory;
    public readonly ResourcePool ResourcePool;
    public readonly BillboardTextures SceneSettings;

    public RenderContext(Renderer renderer, GeometryFactory geometryFactory, ResourcePool resourcePool, BillboardTextures sceneSettings) {
        ResourcePool = resourcePool;
        GeometryFactory = geometryFactory;
        Renderer = renderer;
        SceneSettings = sceneSettings;
    }
}
