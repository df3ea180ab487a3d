/*
 * Declares shared Spine enums for attachments, blending, path-constraint modes, texture wrapping
 * and bone transform inheritance, plus contracts for updating, ordered constraints and texture
 * loading.
 */
using System;

namespace Spine
{
    public enum AttachmentType
    {
        Region,
        Boundingbox,
        Mesh,
        Linkedmesh,
        Path
    }

    public enum BlendMode
    {
        normal,
        additive,
        multiply,
        screen
    }

    public interface IUpdatable
    {
        void Update();
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public enum PositionMode
    {
        Fixed,
        Percent
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }

    /// <summary>
    /// The members combine as bits: OnlyTranslation (7) holds bits 1, 2 and 4, so it includes
    /// NoRotationOrReflection and NoScale, and NoScaleOrReflection (6) includes NoScale's bit 2.
    /// </summary>
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6
    }
}
