#pragma warning disable 1591



/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ResourceStrings2 {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ResourceStrings2() {
    }
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceStrings.DecodeString(-412225551), typeof(ResourceStrings2).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    /// <summary>
    ///   Returns the culture used for all resource lookups of this class.
    /// </summary>
    internal static global::System.Globalization.CultureInfo GetResourceCulture() {
        return resourceCulture;
    }
    
    /// <summary>
    ///   Overrides the current thread's CurrentUICulture property for all
    ///   resource lookups using this strongly typed resource class.
    /// </summary>
    internal static void SetResourceCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
    
    internal static string String001() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412329642), resourceCulture);
    }
    
    internal static string String002() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225660), resourceCulture);
    }
    
    internal static string String003() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412339157), resourceCulture);
    }
    
    internal static string String004() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412337237), resourceCulture);
    }
    
    internal static string String005() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225638), resourceCulture);
    }
    
    internal static string String006() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318357), resourceCulture);
    }
    
    internal static string String007() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412311771), resourceCulture);
    }
    
    internal static string String008() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412315082), resourceCulture);
    }
    
    internal static string String009() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289202), resourceCulture);
    }
    
    internal static string String010() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412315764), resourceCulture);
    }
    
    internal static string String011() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225622), resourceCulture);
    }
    
    internal static string String012() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412315570), resourceCulture);
    }
    
    internal static string String013() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290210), resourceCulture);
    }
    
    internal static string String014() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290195), resourceCulture);
    }
    
    internal static string String015() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225971), resourceCulture);
    }
    
    internal static string String016() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290182), resourceCulture);
    }
    
    internal static string String017() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287724), resourceCulture);
    }
    
    internal static string String018() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225962), resourceCulture);
    }
    
    internal static string String019() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225945), resourceCulture);
    }
    
    internal static string String020() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225932), resourceCulture);
    }
    
    internal static string String021() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226029), resourceCulture);
    }
    
    internal static string String022() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346855), resourceCulture);
    }
    
    internal static string String023() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412300428), resourceCulture);
    }
    
    internal static string String024() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412291202), resourceCulture);
    }
    
    internal static string String025() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226000), resourceCulture);
    }
    
    internal static string String026() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290062), resourceCulture);
    }
    
    internal static string String027() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225851), resourceCulture);
    }
    
    internal static string String028() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225810), resourceCulture);
    }
    
    internal static string String029() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412234111), resourceCulture);
    }
    
    internal static string String030() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225824), resourceCulture);
    }
    
    internal static string String031() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225897), resourceCulture);
    }
    
    internal static string String032() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227258), resourceCulture);
    }
    
    internal static string String033() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227219), resourceCulture);
    }
    
    internal static string String034() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227210), resourceCulture);
    }
    
    internal static string String035() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227327), resourceCulture);
    }
    
    internal static string String036() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227286), resourceCulture);
    }
    
    internal static string String037() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227276), resourceCulture);
    }
    
    internal static string String038() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227110), resourceCulture);
    }
    
    internal static string String039() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227099), resourceCulture);
    }
    
    internal static string String040() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227188), resourceCulture);
    }
    
    internal static string String041() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227176), resourceCulture);
    }
    
    internal static string String042() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227166), resourceCulture);
    }
    
    internal static string String043() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227507), resourceCulture);
    }
    
    internal static string String044() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227498), resourceCulture);
    }
    
    internal static string String045() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318696), resourceCulture);
    }
    
    internal static string String046() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290491), resourceCulture);
    }
    
    internal static string String047() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412292375), resourceCulture);
    }
    
    internal static string String048() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227487), resourceCulture);
    }
    
    internal static string String049() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412342438), resourceCulture);
    }
    
    internal static string String050() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412339058), resourceCulture);
    }
    
    internal static string String051() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227584), resourceCulture);
    }
    
    internal static string String052() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289108), resourceCulture);
    }
    
    internal static string String053() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289432), resourceCulture);
    }
    
    internal static string String054() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289489), resourceCulture);
    }
    
    internal static string String055() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412297779), resourceCulture);
    }
    
    internal static string String056() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412297774), resourceCulture);
    }
    
    internal static string String057() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227543), resourceCulture);
    }
    
    internal static string String058() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412345794), resourceCulture);
    }
    
    internal static string String059() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412339199), resourceCulture);
    }
    
    internal static string String060() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227377), resourceCulture);
    }
    
    internal static string String061() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412298517), resourceCulture);
    }
    
    internal static string String062() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227368), resourceCulture);
    }
    
    internal static string String063() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412297844), resourceCulture);
    }
    
    internal static string String064() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412300579), resourceCulture);
    }
    
    internal static string String065() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412297886), resourceCulture);
    }
    
    internal static string String066() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287817), resourceCulture);
    }
    
    internal static string String067() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227336), resourceCulture);
    }
    
    internal static string String068() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344385), resourceCulture);
    }
    
    internal static string String069() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227433), resourceCulture);
    }
    
    internal static string String070() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290609), resourceCulture);
    }
    
    internal static string String071() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289816), resourceCulture);
    }
    
    internal static string String072() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313294), resourceCulture);
    }
    
    internal static string String073() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313126), resourceCulture);
    }
    
    internal static string String074() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227415), resourceCulture);
    }
    
    internal static string String075() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412232694), resourceCulture);
    }
    
    internal static string String076() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226740), resourceCulture);
    }
    
    internal static string String077() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412342953), resourceCulture);
    }
    
    internal static string String078() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289860), resourceCulture);
    }
    
    internal static string String079() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412330681), resourceCulture);
    }
    
    internal static string String080() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346135), resourceCulture);
    }
    
    internal static string String081() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346343), resourceCulture);
    }
    
    internal static string String082() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313702), resourceCulture);
    }
    
    internal static string String083() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290472), resourceCulture);
    }
    
    internal static string String084() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412301989), resourceCulture);
    }
    
    internal static string String085() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290550), resourceCulture);
    }
    
    internal static string String086() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412235511), resourceCulture);
    }
    
    internal static string String087() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290754), resourceCulture);
    }
    
    internal static string String088() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226728), resourceCulture);
    }
    
    internal static string String089() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226716), resourceCulture);
    }
    
    internal static string String090() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226698), resourceCulture);
    }
    
    internal static string String091() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226811), resourceCulture);
    }
    
    internal static string String092() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346116), resourceCulture);
    }
    
    internal static string String093() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318821), resourceCulture);
    }
    
    internal static string String094() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344853), resourceCulture);
    }
    
    internal static string String095() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412331260), resourceCulture);
    }
    
    internal static string String096() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412229660), resourceCulture);
    }
    
    internal static string String097() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412326891), resourceCulture);
    }
    
    internal static string String098() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412345619), resourceCulture);
    }
    
    internal static string String099() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412333709), resourceCulture);
    }
    
    internal static string String100() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412345156), resourceCulture);
    }
    
    internal static string String101() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412229816), resourceCulture);
    }
    
    internal static string String102() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318744), resourceCulture);
    }
    
    internal static string String103() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346158), resourceCulture);
    }
    
    internal static string String104() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344729), resourceCulture);
    }
    
    internal static string String105() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226780), resourceCulture);
    }
    
    internal static string String106() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313682), resourceCulture);
    }
    
    internal static string String107() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226760), resourceCulture);
    }
    
    internal static string String108() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226620), resourceCulture);
    }
    
    internal static string String109() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412338330), resourceCulture);
    }
    
    internal static string String110() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226606), resourceCulture);
    }
    
    internal static string String111() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412343509), resourceCulture);
    }
    
    internal static string String112() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412326063), resourceCulture);
    }
    
    internal static string String113() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226561), resourceCulture);
    }
    
    internal static string String114() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289652), resourceCulture);
    }
    
    internal static string String115() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412310473), resourceCulture);
    }
    
    internal static string String116() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346218), resourceCulture);
    }
    
    internal static string String117() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289100), resourceCulture);
    }
    
    internal static string String118() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412229829), resourceCulture);
    }
    
    internal static string String119() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287633), resourceCulture);
    }
    
    internal static string String120() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226679), resourceCulture);
    }
    
    internal static string String121() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226670), resourceCulture);
    }
    
    internal static string String122() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226634), resourceCulture);
    }
    
    internal static string String123() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290138), resourceCulture);
    }
    
    internal static string String124() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290771), resourceCulture);
    }
    
    internal static string String125() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412288865), resourceCulture);
    }
    
    internal static string String126() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289042), resourceCulture);
    }
    
    internal static string String127() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318454), resourceCulture);
    }
    
    internal static string String128() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289446), resourceCulture);
    }
    
    internal static string String129() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227002), resourceCulture);
    }
    
    internal static string String130() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287739), resourceCulture);
    }
    
    internal static string String131() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412288336), resourceCulture);
    }
    
    internal static string String132() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412308298), resourceCulture);
    }
    
    internal static string String133() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226985), resourceCulture);
    }
    
    internal static string String134() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412328170), resourceCulture);
    }
    
    internal static string String135() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412351633), resourceCulture);
    }
    
    internal static string String136() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412345616), resourceCulture);
    }
    
    internal static string String137() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287189), resourceCulture);
    }
    
    internal static string String138() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412297418), resourceCulture);
    }
    
    internal static string String139() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412300348), resourceCulture);
    }
    
    internal static string String140() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226971), resourceCulture);
    }
    
    internal static string String141() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227059), resourceCulture);
    }
    
    internal static string String142() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412314513), resourceCulture);
    }
    
    internal static string String143() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227049), resourceCulture);
    }
    
    internal static string String144() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412227035), resourceCulture);
    }
    
    internal static string String145() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226875), resourceCulture);
    }
    
    internal static string String146() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226829), resourceCulture);
    }
    
    internal static string String147() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226915), resourceCulture);
    }
    
    internal static string String148() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412314575), resourceCulture);
    }
    
    internal static string String149() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412314402), resourceCulture);
    }
    
    internal static string String150() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412314375), resourceCulture);
    }
    
    internal static string String151() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226905), resourceCulture);
    }
    
    internal static string String152() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412226892), resourceCulture);
    }
    
    internal static string String153() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224185), resourceCulture);
    }
    
    internal static string String154() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289587), resourceCulture);
    }
    
    internal static string String155() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224172), resourceCulture);
    }
    
    internal static string String156() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224158), resourceCulture);
    }
    
    internal static string String157() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224241), resourceCulture);
    }
    
    internal static string String158() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224231), resourceCulture);
    }
    
    internal static string String159() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412309658), resourceCulture);
    }
    
    internal static string String160() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287493), resourceCulture);
    }
    
    internal static string String161() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412326625), resourceCulture);
    }
    
    internal static string String162() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412298923), resourceCulture);
    }
    
    internal static string String163() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347435), resourceCulture);
    }
    
    internal static string String164() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287588), resourceCulture);
    }
    
    internal static string String165() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344838), resourceCulture);
    }
    
    internal static string String166() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224199), resourceCulture);
    }
    
    internal static string String167() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332434), resourceCulture);
    }
    
    internal static string String168() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332103), resourceCulture);
    }
    
    internal static string String169() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332489), resourceCulture);
    }
    
    internal static string String170() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332538), resourceCulture);
    }
    
    internal static string String171() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332501), resourceCulture);
    }
    
    internal static string String172() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332352), resourceCulture);
    }
    
    internal static string String173() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332316), resourceCulture);
    }
    
    internal static string String174() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224064), resourceCulture);
    }
    
    internal static string String175() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224047), resourceCulture);
    }
    
    internal static string String176() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224013), resourceCulture);
    }
    
    internal static string String177() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224103), resourceCulture);
    }
    
    internal static string String178() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412300783), resourceCulture);
    }
    
    internal static string String179() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412298693), resourceCulture);
    }
    
    internal static string String180() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224091), resourceCulture);
    }
    
    internal static string String181() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318320), resourceCulture);
    }
    
    internal static string String182() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412315978), resourceCulture);
    }
    
    internal static string String183() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412314179), resourceCulture);
    }
    
    internal static string String184() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412343272), resourceCulture);
    }
    
    internal static string String185() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224440), resourceCulture);
    }
    
    internal static string String186() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224430), resourceCulture);
    }
    
    internal static string String187() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224386), resourceCulture);
    }
    
    internal static string String188() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224512), resourceCulture);
    }
    
    internal static string String189() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412330739), resourceCulture);
    }
    
    internal static string String190() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224466), resourceCulture);
    }
    
    internal static string String191() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224459), resourceCulture);
    }
    
    internal static string String192() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412330482), resourceCulture);
    }
    
    internal static string String193() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412330609), resourceCulture);
    }
    
    internal static string String194() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412330556), resourceCulture);
    }
    
    internal static string String195() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224296), resourceCulture);
    }
    
    internal static string String196() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412330154), resourceCulture);
    }
    
    internal static string String197() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412330518), resourceCulture);
    }
    
    internal static string String198() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224262), resourceCulture);
    }
    
    internal static string String199() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224381), resourceCulture);
    }
    
    internal static string String200() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224368), resourceCulture);
    }
    
    internal static string String201() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412310313), resourceCulture);
    }
    
    internal static string String202() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412300381), resourceCulture);
    }
    
    internal static string String203() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412338032), resourceCulture);
    }
    
    internal static string String204() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223667), resourceCulture);
    }
    
    internal static string String205() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223656), resourceCulture);
    }
    
    internal static string String206() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223647), resourceCulture);
    }
    
    internal static string String207() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223738), resourceCulture);
    }
    
    internal static string String208() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412340632), resourceCulture);
    }
    
    internal static string String209() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223721), resourceCulture);
    }
    
    internal static string String210() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223681), resourceCulture);
    }
    
    internal static string String211() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223532), resourceCulture);
    }
    
    internal static string String212() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223494), resourceCulture);
    }
    
    internal static string String213() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287558), resourceCulture);
    }
    
    internal static string String214() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318533), resourceCulture);
    }
    
    internal static string String215() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412327651), resourceCulture);
    }
    
    internal static string String216() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223613), resourceCulture);
    }
    
    internal static string String217() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289833), resourceCulture);
    }
    
    internal static string String218() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223596), resourceCulture);
    }
    
    internal static string String219() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412316433), resourceCulture);
    }
    
    internal static string String220() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290704), resourceCulture);
    }
    
    internal static string String221() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412316610), resourceCulture);
    }
    
    internal static string String222() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412316625), resourceCulture);
    }
    
    internal static string String223() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412316665), resourceCulture);
    }
    
    internal static string String224() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313173), resourceCulture);
    }
    
    internal static string String225() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313523), resourceCulture);
    }
    
    internal static string String226() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313185), resourceCulture);
    }
    
    internal static string String227() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412236762), resourceCulture);
    }
    
    internal static string String228() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347513), resourceCulture);
    }
    
    internal static string String229() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223584), resourceCulture);
    }
    
    internal static string String230() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347418), resourceCulture);
    }
    
    internal static string String231() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223906), resourceCulture);
    }
    
    internal static string String232() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412329876), resourceCulture);
    }
    
    internal static string String233() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223920), resourceCulture);
    }
    
    internal static string String234() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289642), resourceCulture);
    }
    
    internal static string String235() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289629), resourceCulture);
    }
    
    internal static string String236() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412329890), resourceCulture);
    }
    
    internal static string String237() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313247), resourceCulture);
    }
    
    internal static string String238() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318013), resourceCulture);
    }
    
    internal static string String239() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412326155), resourceCulture);
    }
    
    internal static string String240() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223874), resourceCulture);
    }
    
    internal static string String241() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223973), resourceCulture);
    }
    
    internal static string String242() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225765), resourceCulture);
    }
    
    internal static string String243() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412326732), resourceCulture);
    }
    
    internal static string String244() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223945), resourceCulture);
    }
    
    internal static string String245() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412230483), resourceCulture);
    }
    
    internal static string String246() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289797), resourceCulture);
    }
    
    internal static string String247() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289674), resourceCulture);
    }
    
    internal static string String248() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347830), resourceCulture);
    }
    
    internal static string String249() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289464), resourceCulture);
    }
    
    internal static string String250() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412288607), resourceCulture);
    }
    
    internal static string String251() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347264), resourceCulture);
    }
    
    internal static string String252() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289262), resourceCulture);
    }
    
    internal static string String253() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412299131), resourceCulture);
    }
    
    internal static string String254() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412288999), resourceCulture);
    }
    
    internal static string String255() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412300484), resourceCulture);
    }
    
    internal static string String256() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344826), resourceCulture);
    }
    
    internal static string String257() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412234667), resourceCulture);
    }
    
    internal static string String258() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412314555), resourceCulture);
    }
    
    internal static string String259() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412236770), resourceCulture);
    }
    
    internal static string String260() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223804), resourceCulture);
    }
    
    internal static string String261() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223785), resourceCulture);
    }
    
    internal static string String262() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223773), resourceCulture);
    }
    
    internal static string String263() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223756), resourceCulture);
    }
    
    internal static string String264() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412298818), resourceCulture);
    }
    
    internal static string String265() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412298828), resourceCulture);
    }
    
    internal static string String266() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223842), resourceCulture);
    }
    
    internal static string String267() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412338315), resourceCulture);
    }
    
    internal static string String268() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346127), resourceCulture);
    }
    
    internal static string String269() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412329597), resourceCulture);
    }
    
    internal static string String270() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412329544), resourceCulture);
    }
    
    internal static string String271() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223854), resourceCulture);
    }
    
    internal static string String272() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346107), resourceCulture);
    }
    
    internal static string String273() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223831), resourceCulture);
    }
    
    internal static string String274() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412288654), resourceCulture);
    }
    
    internal static string String275() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412316476), resourceCulture);
    }
    
    internal static string String276() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412223811), resourceCulture);
    }
    
    internal static string String277() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225188), resourceCulture);
    }
    
    internal static string String278() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347229), resourceCulture);
    }
    
    internal static string String279() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412236582), resourceCulture);
    }
    
    internal static string String280() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344760), resourceCulture);
    }
    
    internal static string String281() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225184), resourceCulture);
    }
    
    internal static string String282() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346243), resourceCulture);
    }
    
    internal static string String283() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289378), resourceCulture);
    }
    
    internal static string String284() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225278), resourceCulture);
    }
    
    internal static string String285() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225245), resourceCulture);
    }
    
    internal static string String286() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289295), resourceCulture);
    }
    
    internal static string String287() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289524), resourceCulture);
    }
    
    internal static string String288() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318412), resourceCulture);
    }
    
    internal static string String289() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225079), resourceCulture);
    }
    
    internal static string String290() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412338367), resourceCulture);
    }
    
    internal static string String291() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344711), resourceCulture);
    }
    
    internal static string String292() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313090), resourceCulture);
    }
    
    internal static string String293() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412351673), resourceCulture);
    }
    
    internal static string String294() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412300717), resourceCulture);
    }
    
    internal static string String295() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412237437), resourceCulture);
    }
    
    internal static string String296() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412338424), resourceCulture);
    }
    
    internal static string String297() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412328344), resourceCulture);
    }
    
    internal static string String298() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287183), resourceCulture);
    }
    
    internal static string String299() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412233334), resourceCulture);
    }
    
    internal static string String300() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412342864), resourceCulture);
    }
    
    internal static string String301() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412343214), resourceCulture);
    }
    
    internal static string String302() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225066), resourceCulture);
    }
    
    internal static string String303() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412299183), resourceCulture);
    }
    
    internal static string String304() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287999), resourceCulture);
    }
    
    internal static string String305() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318476), resourceCulture);
    }
    
    internal static string String306() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318617), resourceCulture);
    }
    
    internal static string String307() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287980), resourceCulture);
    }
    
    internal static string String308() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225051), resourceCulture);
    }
    
    internal static string String309() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412343830), resourceCulture);
    }
    
    internal static string String310() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225040), resourceCulture);
    }
    
    internal static string String311() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225149), resourceCulture);
    }
    
    internal static string String312() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225106), resourceCulture);
    }
    
    internal static string String313() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412343871), resourceCulture);
    }
    
    internal static string String314() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225093), resourceCulture);
    }
    
    internal static string String315() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225463), resourceCulture);
    }
    
    internal static string String316() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344490), resourceCulture);
    }
    
    internal static string String317() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412333754), resourceCulture);
    }
    
    internal static string String318() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225444), resourceCulture);
    }
    
    internal static string String319() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225427), resourceCulture);
    }
    
    internal static string String320() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412343491), resourceCulture);
    }
    
    internal static string String321() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344401), resourceCulture);
    }
    
    internal static string String322() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412237322), resourceCulture);
    }
    
    internal static string String323() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225421), resourceCulture);
    }
    
    internal static string String324() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412350570), resourceCulture);
    }
    
    internal static string String325() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347138), resourceCulture);
    }
    
    internal static string String326() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290740), resourceCulture);
    }
    
    internal static string String327() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225508), resourceCulture);
    }
    
    internal static string String328() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289122), resourceCulture);
    }
    
    internal static string String329() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225504), resourceCulture);
    }
    
    internal static string String330() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287959), resourceCulture);
    }
    
    internal static string String331() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225486), resourceCulture);
    }
    
    internal static string String332() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287871), resourceCulture);
    }
    
    internal static string String333() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225316), resourceCulture);
    }
    
    internal static string String334() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313071), resourceCulture);
    }
    
    internal static string String335() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313073), resourceCulture);
    }
    
    internal static string String336() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225297), resourceCulture);
    }
    
    internal static string String337() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412297808), resourceCulture);
    }
    
    internal static string String338() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344509), resourceCulture);
    }
    
    internal static string String339() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225287), resourceCulture);
    }
    
    internal static string String340() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225404), resourceCulture);
    }
    
    internal static string String341() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412318795), resourceCulture);
    }
    
    internal static string String342() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412312643), resourceCulture);
    }
    
    internal static string String343() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225391), resourceCulture);
    }
    
    internal static string String344() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412331889), resourceCulture);
    }
    
    internal static string String345() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412310366), resourceCulture);
    }
    
    internal static string String346() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412310297), resourceCulture);
    }
    
    internal static string String347() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412309687), resourceCulture);
    }
    
    internal static string String348() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412310393), resourceCulture);
    }
    
    internal static string String349() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412349100), resourceCulture);
    }
    
    internal static string String350() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412331585), resourceCulture);
    }
    
    internal static string String351() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332024), resourceCulture);
    }
    
    internal static string String352() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287514), resourceCulture);
    }
    
    internal static string String353() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225371), resourceCulture);
    }
    
    internal static string String354() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225358), resourceCulture);
    }
    
    internal static string String355() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224682), resourceCulture);
    }
    
    internal static string String356() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224646), resourceCulture);
    }
    
    internal static string String357() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412344028), resourceCulture);
    }
    
    internal static string String358() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287778), resourceCulture);
    }
    
    internal static string String359() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224740), resourceCulture);
    }
    
    internal static string String360() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287859), resourceCulture);
    }
    
    internal static string String361() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224727), resourceCulture);
    }
    
    internal static string String362() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347458), resourceCulture);
    }
    
    internal static string String363() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412312050), resourceCulture);
    }
    
    internal static string String364() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224713), resourceCulture);
    }
    
    internal static string String365() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224547), resourceCulture);
    }
    
    internal static string String366() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224518), resourceCulture);
    }
    
    internal static string String367() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224616), resourceCulture);
    }
    
    internal static string String368() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224603), resourceCulture);
    }
    
    internal static string String369() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224591), resourceCulture);
    }
    
    internal static string String370() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224940), resourceCulture);
    }
    
    internal static string String371() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412225011), resourceCulture);
    }
    
    internal static string String372() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224989), resourceCulture);
    }
    
    internal static string String373() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224971), resourceCulture);
    }
    
    internal static string String374() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346189), resourceCulture);
    }
    
    internal static string String375() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287129), resourceCulture);
    }
    
    internal static string String376() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224821), resourceCulture);
    }
    
    internal static string String377() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412347741), resourceCulture);
    }
    
    internal static string String378() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412351352), resourceCulture);
    }
    
    internal static string String379() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412346620), resourceCulture);
    }
    
    internal static string String380() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224801), resourceCulture);
    }
    
    internal static string String381() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224789), resourceCulture);
    }
    
    internal static string String382() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224782), resourceCulture);
    }
    
    internal static string String383() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412332306), resourceCulture);
    }
    
    internal static string String384() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412299138), resourceCulture);
    }
    
    internal static string String385() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287224), resourceCulture);
    }
    
    internal static string String386() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412300683), resourceCulture);
    }
    
    internal static string String387() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224868), resourceCulture);
    }
    
    internal static string String388() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412289481), resourceCulture);
    }
    
    internal static string String389() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412224836), resourceCulture);
    }
    
    internal static string String390() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222129), resourceCulture);
    }
    
    internal static string String391() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412290069), resourceCulture);
    }
    
    internal static string String392() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222118), resourceCulture);
    }
    
    internal static string String393() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222099), resourceCulture);
    }
    
    internal static string String394() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222083), resourceCulture);
    }
    
    internal static string String395() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222195), resourceCulture);
    }
    
    internal static string String396() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222182), resourceCulture);
    }
    
    internal static string String397() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222168), resourceCulture);
    }
    
    internal static string String398() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222160), resourceCulture);
    }
    
    internal static string String399() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222015), resourceCulture);
    }
    
    internal static string String400() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412301981), resourceCulture);
    }
    
    internal static string String401() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412221980), resourceCulture);
    }
    
    internal static string String402() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222067), resourceCulture);
    }
    
    internal static string String403() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222059), resourceCulture);
    }
    
    internal static string String404() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222023), resourceCulture);
    }
    
    internal static string String405() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222369), resourceCulture);
    }
    
    internal static string String406() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313825), resourceCulture);
    }
    
    internal static string String407() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412313735), resourceCulture);
    }
    
    internal static string String408() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222361), resourceCulture);
    }
    
    internal static string String409() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222449), resourceCulture);
    }
    
    internal static string String410() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222438), resourceCulture);
    }
    
    internal static string String411() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412297260), resourceCulture);
    }
    
    internal static string String412() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412331460), resourceCulture);
    }
    
    internal static string String413() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412297247), resourceCulture);
    }
    
    internal static string String414() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412236895), resourceCulture);
    }
    
    internal static string String415() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412338409), resourceCulture);
    }
    
    internal static string String416() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222424), resourceCulture);
    }
    
    internal static string String417() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412329651), resourceCulture);
    }
    
    internal static string String418() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412287207), resourceCulture);
    }
    
    internal static string String419() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222414), resourceCulture);
    }
    
    internal static string String420() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412345664), resourceCulture);
    }
    
    internal static string String421() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222265), resourceCulture);
    }
    
    internal static string String422() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412230764), resourceCulture);
    }
    
    internal static string String423() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412229885), resourceCulture);
    }
    
    internal static string String424() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412229788), resourceCulture);
    }
    
    internal static string String425() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412228911), resourceCulture);
    }
    
    internal static string String426() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412230715), resourceCulture);
    }
    
    internal static string String427() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222230), resourceCulture);
    }
    
    internal static string String428() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412345833), resourceCulture);
    }
    
    internal static string String429() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222218), resourceCulture);
    }
    
    internal static string String430() {
        return GetResourceManager().GetString(ResourceStrings.DecodeString(-412222306), resourceCulture);
    }
}

#pragma warning restore 1591
