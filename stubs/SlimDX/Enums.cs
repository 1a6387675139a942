// Stand-in for SlimDX's Direct3D 9 enumerations (SlimDX is not available here): the values the
// code names, numbered as the Direct3D 9 / D3DX 9 headers number them. A few names are spelled
// as this code's own build of SlimDX spelled them (RenderState.PointSize_Min, FVFCaps,
// DeclarationTypeCaps.Half2).
using System;

namespace SlimDX.Direct3D9
{
    /// <summary>
    /// Only the states this code uses are listed, while SlimDX's RenderState names every Direct3D 9
    /// render state; the values follow the header, so another state can still be passed as a cast
    /// number.
    /// </summary>
    public enum RenderState
    {
        ZEnable = 7,
        ZWriteEnable = 14,
        SourceBlend = 19,
        DestinationBlend = 20,
        CullMode = 22,
        AlphaBlendEnable = 27,
        SpecularEnable = 29,
        StencilEnable = 52,
        StencilFail = 53,
        StencilPass = 55,
        StencilFunc = 56,
        StencilRef = 57,
        Lighting = 137,
        Ambient = 139,
        PointSize = 154,
        PointSize_Min = 155,
        PointSpriteEnable = 156,
        PointScaleEnable = 157,
        PointScale_A = 158,
        PointScale_B = 159,
        PointScale_C = 160,
        PointSize_Max = 166,
        BlendFactor = 193
    }

    [Flags]
    public enum Usage
    {
        None = 0,
        RenderTarget = 0x1,
        DepthStencil = 0x2,
        WriteOnly = 0x8,
        Points = 0x40,
        Dynamic = 0x200
    }

    public enum Pool
    {
        Default = 0,
        Managed = 1,
        SystemMemory = 2
    }

    public enum Format
    {
        Unknown = 0,
        A8R8G8B8 = 21,
        X8R8G8B8 = 22,
        D24S8 = 75,
        D16 = 80
    }

    [Flags]
    public enum LockFlags
    {
        None = 0,
        ReadOnly = 0x10
    }

    public enum PrimitiveType
    {
        PointList = 1,
        LineList = 2,
        LineStrip = 3,
        TriangleList = 4,
        TriangleStrip = 5,
        TriangleFan = 6
    }

    [Flags]
    public enum VertexFormat
    {
        None = 0,
        Position = 0x2,
        PositionRhw = 0x4,
        Normal = 0x10,
        Diffuse = 0x40,
        Texture1 = 0x100
    }

    public enum DeclarationType : byte
    {
        Float1 = 0,
        Float2 = 1,
        Float3 = 2,
        Float4 = 3,
        Color = 4,
        HalfTwo = 15,
        HalfFour = 16,
        Unused = 17
    }

    public enum DeclarationMethod : byte
    {
        Default = 0
    }

    public enum DeclarationUsage : byte
    {
        Position = 0,
        Normal = 3,
        PointSize = 4,
        TextureCoordinate = 5,
        PositionTransformed = 9,
        Color = 10
    }

    public enum Blend
    {
        One = 2,
        SourceAlpha = 5,
        InverseSourceAlpha = 6,
        InverseDestinationColor = 10
    }

    [Flags]
    public enum BlendCaps
    {
        One = 0x2,
        InverseDestinationAlpha = 0x80
    }

    public enum Cull
    {
        None = 1,
        Clockwise = 2,
        Counterclockwise = 3
    }

    public enum Compare
    {
        Equal = 3
    }

    public enum StencilOperation
    {
        Increment = 7
    }

    public enum SamplerState
    {
        AddressU = 1,
        AddressV = 2,
        BorderColor = 4,
        MagFilter = 5,
        MinFilter = 6,
        MipFilter = 7
    }

    public enum TextureAddress
    {
        Wrap = 1,
        Mirror = 2,
        Clamp = 3,
        Border = 4
    }

    public enum TextureFilter
    {
        Linear = 2
    }

    /// <summary>D3DX_FILTER values; Default is D3DX_DEFAULT (all bits set).</summary>
    public enum Filter
    {
        Default = -1,
        None = 1,
        Point = 2,
        Linear = 3,
        Triangle = 4
    }

    [Flags]
    public enum FilterCaps
    {
        MinLinear = 0x200,
        MipLinear = 0x20000,
        MagLinear = 0x2000000
    }

    public enum TextureStage
    {
        AlphaOperation = 4,
        AlphaArg1 = 5,
        AlphaArg2 = 6
    }

    public enum TextureArgument
    {
        Diffuse = 0,
        Texture = 2
    }

    public enum TextureOperation
    {
        SelectArg1 = 2
    }

    public enum TransformState
    {
        View = 2,
        Projection = 3,
        World = 256
    }

    [Flags]
    public enum ClearFlags
    {
        Target = 0x1,
        ZBuffer = 0x2,
        Stencil = 0x4
    }

    public enum MultisampleType
    {
        None = 0,
        TwoSamples = 2,
        FourSamples = 4,
        SixSamples = 6,
        EightSamples = 8,
        TenSamples = 10,
        TwelveSamples = 12
    }

    [Flags]
    public enum PresentInterval
    {
        Default = 0,
        Immediate = unchecked((int)0x80000000)
    }

    [Flags]
    public enum PresentFlags
    {
        None = 0
    }

    public enum SwapEffect
    {
        Discard = 1
    }

    [Flags]
    public enum CreateFlags
    {
        FpuPreserve = 0x2,
        SoftwareVertexProcessing = 0x20,
        HardwareVertexProcessing = 0x40
    }

    public enum DeviceType
    {
        Hardware = 1,
        Reference = 2
    }

    public enum ResourceType
    {
        Surface = 1
    }

    public enum ImageFileFormat
    {
        Png = 3
    }

    [Flags]
    public enum TextureCaps
    {
        SquareOnly = 0x20
    }

    /// <summary>D3DFVFCAPS: the low 16 bits hold the number of texture coordinate sets.</summary>
    [Flags]
    public enum FVFCaps
    {
        PointSize = 0x100000
    }

    [Flags]
    public enum DeclarationTypeCaps
    {
        Half2 = 0x100
    }

    [Flags]
    public enum FX
    {
        DoNotSaveSamplerState = 0x4
    }

    [Flags]
    public enum ShaderFlags
    {
        None = 0
    }

    [Flags]
    public enum SpriteFlags
    {
        None = 0,
        AlphaBlend = 0x10
    }

    /// <summary>
    /// This stub gives MeshFlags no members, unlike SlimDX, which names the D3DXMESH options, so
    /// here only zero or a cast number can be passed.
    /// </summary>
    [Flags]
    public enum MeshFlags
    {
    }

    public enum FontWeight
    {
        Normal = 400
    }

    public enum CharacterSet
    {
        Default = 1
    }

    public enum Precision
    {
        Default = 0
    }

    public enum FontQuality
    {
        ClearType = 5
    }

    [Flags]
    public enum PitchAndFamily
    {
        Default = 0
    }
}
