/*
 * Declares the option sets used for mesh combining: where baked output goes, how much validation
 * runs, how lightmap UV2 data is handled, log verbosity, which texture packing algorithm is used,
 * which kinds of objects may be combined, and whether the renderer is plain or skinned.
 */
using UnityEngine;
using System;


namespace DigitalOpus.MB.Core
{
    [Serializable]
    public enum MB2_OutputOptions
    {
        bakeIntoSceneObject,
        bakeMeshAssetsInPlace,
        bakeIntoPrefab
    }

    [Serializable]
    public enum MB2_ValidationLevel
    {
        none,
        quick,
        robust
    }

    [Serializable]
    public enum MB2_LightmapOptions
    {
        preserve_current_lightmapping,
        ignore_UV2,
        copy_UV2_unchanged,
        generate_new_UV2_layout
    }

    /// <summary>
    /// Values rise in declaration order from none (0) to trace (5).
    /// </summary>
    public enum MB2_LogLevel
    {
        none,
        error,
        warn,
        info,
        debug,
        trace
    }

    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures,
        MeshBakerTexturePacker,
        MeshBakerTexturePacker_Fast
    }

    public enum MB_ObjsToCombineTypes
    {
        prefabOnly,
        sceneObjOnly,
        dontCare
    }

    public enum MB_OutputOptions
    {
        bakeIntoPrefab,
        bakeMeshsInPlace,
        bakeTextureAtlasesOnly,
        bakeIntoSceneObject
    }

    public enum MB_RenderType
    {
        meshRenderer,
        skinnedMeshRenderer
    }
}
