/*
 * Draws one cylinder mesh instanced at each mortar cue's placement. UpdateFromCues filters
 * duplicate cues, builds one world matrix per remaining cue and records whether any exist; Draw
 * renders only when instances exist and the mesh is live. Dispose releases the mesh and nulls it,
 * so a later Draw does nothing.
 */
using System;
using System.Collections.Generic;
using ZalraLix;
using SlimDX;
using SlimEngine;

sealed class MortarTrailRenderer : IDisposable {
    MeshBuffer<PositionTextured, MatrixHolder> mesh;
    readonly MultiLightEffect effect;

    bool hasInstances;

    public MortarTrailRenderer(MultiLightEffect lightEffect, SceneRenderer2 scene) {
        effect = lightEffect;
        mesh = new PrimitiveVertexBuffer<PositionTextured>(scene.Pool,
            GeometryFactory.CreateCylinderVertices(1, .2f, 6, Matrix.Identity, true),
            SlimDX.Direct3D9.PrimitiveType.TriangleStrip);
        mesh.Effect = lightEffect;
        mesh.Material = new ComplexMaterial(scene.Pool.LoadTextureWithoutMipmapping(GlobalSettings.GetSkyboxesRoot() +
            ResourceStrings.DecodeString(-412305516)));
    }

    public void UpdateFromCues(Cue3DCollection cues, Vector3 origin,
            IHeightDetermination heightDetermination) {
        SystemActions.FilterDuplicateCues(origin, ref cues);
        var transforms = new List<MatrixHolder>(cues.Count);

        for (var index = 0; index < cues.Count; ++index) {
            // Uniform scale of four times the mortar diameter: a diameter of 0.5 gives a 2x
            // cylinder.
            var scale = cues[index]
              .MortarDiameter * 4;
            var scaling = Matrix.Scaling(scale, scale, scale);
            var position = cues[index]
              .TransformedPosition;
            var placed = position;
            // When flagged, the height is replaced by the terrain height at the cue's X and Z.
            if (cues[index]
              .AddEnvironmentHeightForFiring) {
                placed.Y = heightDetermination.GetHeight(position.X, position.Z);
            }

            // Rotation, then scale, then translation to the placed position.
            transforms.Add(new MatrixHolder() {transformValue = cues[index]
                              .MortarRotationMatrix * scaling * Matrix.Translation(placed)});
        }

        // With no cues the old instances stay in the mesh, but the false flag stops Draw from
        // showing them.
        if (transforms.Count > 0) {
            mesh.SetInstances(transforms);
            hasInstances = true;
        } else {
            hasInstances = false;
        }
    }

    public void Draw(Renderer renderer) {
        if (mesh != null && mesh.Child != null && hasInstances) {
            // Depth read and write is set only when the renderer manages its own depth stencil.
            if (renderer.AutoDepthStencilEnabled) {
                renderer.SetState(DepthBufferState.ReadWrite);
            }

            effect.SetTechnique(ResourceStrings.DecodeString(-412307549));
            effect.BindTexture(mesh.Material.Texture, null);
            mesh.Render(renderer);
        }
    }

    public void Dispose() {
        mesh.Dispose();
        mesh = null;
    }
}
