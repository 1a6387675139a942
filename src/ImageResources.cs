using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Resources;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ImageResources
{
    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ImageResources()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(ImageResources.resourceManager, null))
        {
            ResourceManager manager = new ResourceManager("ZalraLix.Properties.GraphicRes", typeof(ImageResources).Assembly);
            ImageResources.resourceManager = manager;
        }
        return ImageResources.resourceManager;
    }

    internal static CultureInfo GetResourceCulture()
    {
        return ImageResources.resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value)
    {
        ImageResources.resourceCulture = value;
    }

    internal static Bitmap ImageResource01()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_fadeout", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource02()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_vignette", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource03()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_xxxxxx", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource04()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_xxxxxx_a", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource05()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_xxxxxx_b", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource06()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_spectrum", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource07()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_magnesium", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource08()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_playatorig", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource09()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_toggle", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource10()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_video", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource11()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_snap", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource12()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_flare", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource13()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_flare_fill", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource14()
    {
        object @object = ImageResources.GetResourceManager().GetObject("banner_error", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource15()
    {
        object @object = ImageResources.GetResourceManager().GetObject("banner_notification", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource16()
    {
        object @object = ImageResources.GetResourceManager().GetObject("banner_sucess", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource17()
    {
        object @object = ImageResources.GetResourceManager().GetObject("alert_64", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource18()
    {
        object @object = ImageResources.GetResourceManager().GetObject("banner_update", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource19()
    {
        object @object = ImageResources.GetResourceManager().GetObject("banner_warning", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource20()
    {
        object @object = ImageResources.GetResourceManager().GetObject("flare_stencil_244x60", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Icon IconResource01()
    {
        object @object = ImageResources.GetResourceManager().GetObject("rr", ImageResources.resourceCulture);
        return (Icon)@object;
    }

    internal static Bitmap ImageResource21()
    {
        object @object = ImageResources.GetResourceManager().GetObject("texplosions", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource22()
    {
        object @object = ImageResources.GetResourceManager().GetObject("warning_48", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource23()
    {
        object @object = ImageResources.GetResourceManager().GetObject("edr_down", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource24()
    {
        object @object = ImageResources.GetResourceManager().GetObject("edr_up", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource25()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_artillery", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource26()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_autosave", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource27()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_buildingup", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource28()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_colorleftup", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource29()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_colors", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource30()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_compositing", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource31()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_colorrightup", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource32()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_colortodown", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource33()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_colortoright", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource34()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_colortoup", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource35()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_delay", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource36()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_configure", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource37()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_export", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    internal static Bitmap ImageResource38()
    {
        object @object = ImageResources.GetResourceManager().GetObject("ico_flareptun", ImageResources.resourceCulture);
        return (Bitmap)@object;
    }

    private static ResourceManager resourceManager;

    private static CultureInfo resourceCulture;
}
