/*
 * Fills the twelve per-category item lists that ResourcesAvatar's lookup methods read, and
 * publishes the component through the static instance field, all inside Unity's Awake. A local
 * flag chooses between two sources. One is a hardcoded catalogue of AvatarItemResource entries,
 * which is the branch taken as the flag is set. The other is PreloadAvatarItems, which scans
 * Resources folders for icon textures, materials and accessory prefabs and pairs them by array
 * position. The preload path also builds one logged string of Add statements in the same form as
 * the hardcoded catalogue. Order within each list matters because GetItemIndex reports list
 * positions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class ResourcesAvatar : MonoBehaviour {
    /// <summary>
    /// Unity calls Awake once when the component's object is loaded, before Start runs on objects
    /// loaded with it, so instance and the lists exist by the time that Start code runs. Code
    /// reading instance from another Awake may run earlier and still find null.
    /// </summary>
    void Awake () {
        instance = this;

        bool preload = false;	//True will load each category from its resource folders.  False will load everything as hardcoded.
        // Setup ^_^
        avatarTops = new List<AvatarItemResource>(16);
        // All twelve lists are created fresh here, before either branch, so both the hardcoded
        // branch and PreloadAvatarItems only append. The 16 is an initial capacity, and lists such
        // as tops (40 hardcoded entries) or hair (52) grow past it.
        avatarLegs = new List<AvatarItemResource>(16);
        avatarSkirts = new List<AvatarItemResource>(16);
        avatarFeet = new List<AvatarItemResource>(16);
        avatarFaces = new List<AvatarItemResource>(16);
        avatarEyes = new List<AvatarItemResource>(16);
        avatarHair = new List<AvatarItemResource>(16);
        avatarSkins = new List<AvatarItemResource>(16);
        avatarBracelets = new List<AvatarItemResource>(16);
        avatarWatches = new List<AvatarItemResource>(16);
        avatarNecklaces = new List<AvatarItemResource>(16);
        avatarGlasses = new List<AvatarItemResource>(16);
        // With preload set to false just above, the else branch always runs; PreloadAvatarItems is
        // reached only if that literal is changed to true.
        if (preload) {
            PreloadAvatarItems();
        } else {
            // To load the proper items when assembling an avatar, should have matching textures (UI) and (3D)

            // TOPS 
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop10Style01", "FemaleTop10Style01", string.Empty) );
            // Tops: 40 entries, each giving a UI icon name, a material name and an empty prefab
            // name, in the same argument order PreloadAvatarItems uses (category, texture,
            // material, prefab). Each entry's list position is what GetItemIndex returns, so
            // inserting or reordering lines shifts the index of every later top. The numbers
            // inside the names do not follow list order, e.g. IconTop10Style01 is index 0 and
            // IconTop01Style01 is index 26.
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop10Style02", "FemaleTop10Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop11Style01", "FemaleTop11Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop11Style02", "FemaleTop11Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop12Style01", "FemaleTop12Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop12Style02", "FemaleTop12Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop07Style01", "FemaleTop07Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop07Style02", "FemaleTop07Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop09Style01", "FemaleTop09Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop09Style02", "FemaleTop09Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop06Style01", "FemaleTop06Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop06Style02", "FemaleTop06Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop08Style01", "FemaleTop08Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop08Style02", "FemaleTop08Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop03Style01", "FemaleTop03Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop03Style02", "FemaleTop03Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop04Style01", "FemaleTop04Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop04Style02", "FemaleTop04Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop05Style01", "FemaleTop05Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop05Style02", "FemaleTop05Style02", string.Empty) );
            // From here each number has a single style, unlike the Style01/Style02 pairs at
            // indices 0 to 19; numbers 13 to 18 take indices 20 to 25.
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop13Style01", "FemaleTop13Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop14Style01", "FemaleTop14Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop15Style01", "FemaleTop15Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop16Style01", "FemaleTop16Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop17Style01", "FemaleTop17Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop18Style01", "FemaleTop18Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop01Style01", "FemaleTop01Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop01Style02", "FemaleTop01Style02", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop02Style01", "FemaleTop02Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop02Style02", "FemaleTop02Style02", string.Empty) );
            // The three-digit tops take indices 30 to 39, with 600 and 610 as the last two
            // entries.
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop500Style01", "FemaleTop500Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop502Style01", "FemaleTop502Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop504Style01", "FemaleTop504Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop506Style01", "FemaleTop506Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop508Style01", "FemaleTop508Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop510Style01", "FemaleTop510Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop512Style01", "FemaleTop512Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop514Style01", "FemaleTop514Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop600Style01", "FemaleTop600Style01", string.Empty) );
            avatarTops.Add( new AvatarItemResource(eBodyCategory.TOP, "IconTop610Style01", "FemaleTop610Style01", string.Empty) );

            // LEGS
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs02Style01", "FemaleLegs02Style01", string.Empty) );
            // Legs: 11 entries in the same icon/material/no-prefab layout; only numbers 01, 02 and
            // 03 come in two styles, and the list ends with the two three-digit numbers 502 and
            // 512 at indices 9 and 10.
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs02Style02", "FemaleLegs02Style02", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs03Style01", "FemaleLegs03Style01", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs03Style02", "FemaleLegs03Style02", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs04Style01", "FemaleLegs04Style01", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs05Style01", "FemaleLegs05Style01", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs06Style01", "FemaleLegs06Style01", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs01Style01", "FemaleLegs01Style01", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs01Style02", "FemaleLegs01Style02", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs502Style01", "FemaleLegs502Style01", string.Empty) );
            avatarLegs.Add( new AvatarItemResource(eBodyCategory.LEGS, "IconLegs512Style01", "FemaleLegs512Style01", string.Empty) );

            // SKIRTS
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt09Style01", "FemaleSkirt09Style01", string.Empty) );
            // Skirts: 29 entries in the same layout. Indices 0 to 15 are two-style pairs, 16 to 18
            // are the single styles of 10 to 12, and 19 and 20 are number 01 in two styles. The
            // last eight are single three-digit entries, ending with 600 and 610.
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt09Style02", "FemaleSkirt09Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt06Style01", "FemaleSkirt06Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt06Style02", "FemaleSkirt06Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt08Style01", "FemaleSkirt08Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt08Style02", "FemaleSkirt08Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt05Style01", "FemaleSkirt05Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt05Style02", "FemaleSkirt05Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt07Style01", "FemaleSkirt07Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt07Style02", "FemaleSkirt07Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt02Style01", "FemaleSkirt02Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt02Style02", "FemaleSkirt02Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt03Style01", "FemaleSkirt03Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt03Style02", "FemaleSkirt03Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt04Style01", "FemaleSkirt04Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt04Style02", "FemaleSkirt04Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt10Style01", "FemaleSkirt10Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt11Style01", "FemaleSkirt11Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt12Style01", "FemaleSkirt12Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt01Style01", "FemaleSkirt01Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt01Style02", "FemaleSkirt01Style02", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt500Style01", "FemaleSkirt500Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt504Style01", "FemaleSkirt504Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt506Style01", "FemaleSkirt506Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt508Style01", "FemaleSkirt508Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt510Style01", "FemaleSkirt510Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt514Style01", "FemaleSkirt514Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt600Style01", "FemaleSkirt600Style01", string.Empty) );
            avatarSkirts.Add( new AvatarItemResource(eBodyCategory.SKIRT, "IconSkirt610Style01", "FemaleSkirt610Style01", string.Empty) );

            // FEET
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet10Style01", "FemaleFeet10Style01", string.Empty) );
            // Feet: 40 entries laid out in the same order of numbers and styles as tops, so a top
            // and a foot at the same index share the number and style in their names, e.g. index
            // 26 is IconFeet01Style01 just as top index 26 is IconTop01Style01.
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet10Style02", "FemaleFeet10Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet11Style01", "FemaleFeet11Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet11Style02", "FemaleFeet11Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet12Style01", "FemaleFeet12Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet12Style02", "FemaleFeet12Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet07Style01", "FemaleFeet07Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet07Style02", "FemaleFeet07Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet09Style01", "FemaleFeet09Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet09Style02", "FemaleFeet09Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet06Style01", "FemaleFeet06Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet06Style02", "FemaleFeet06Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet08Style01", "FemaleFeet08Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet08Style02", "FemaleFeet08Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet03Style01", "FemaleFeet03Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet03Style02", "FemaleFeet03Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet04Style01", "FemaleFeet04Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet04Style02", "FemaleFeet04Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet05Style01", "FemaleFeet05Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet05Style02", "FemaleFeet05Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet13Style01", "FemaleFeet13Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet14Style01", "FemaleFeet14Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet15Style01", "FemaleFeet15Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet16Style01", "FemaleFeet16Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet17Style01", "FemaleFeet17Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet18Style01", "FemaleFeet18Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet01Style01", "FemaleFeet01Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet01Style02", "FemaleFeet01Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet02Style01", "FemaleFeet02Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet02Style02", "FemaleFeet02Style02", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet500Style01", "FemaleFeet500Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet502Style01", "FemaleFeet502Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet504Style01", "FemaleFeet504Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet506Style01", "FemaleFeet506Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet508Style01", "FemaleFeet508Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet510Style01", "FemaleFeet510Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet512Style01", "FemaleFeet512Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet514Style01", "FemaleFeet514Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet600Style01", "FemaleFeet600Style01", string.Empty) );
            avatarFeet.Add( new AvatarItemResource(eBodyCategory.FEET, "IconFeet610Style01", "FemaleFeet610Style01", string.Empty) );

            // FACES
            avatarFaces.Add( new AvatarItemResource(eBodyCategory.FACE, "IconFace01Style01", string.Empty, string.Empty) );
            // Faces: 4 entries that carry only an icon name, with empty material and prefab names;
            // GetIconTexture looks their icons up under ScrollListItems/Faces.
            avatarFaces.Add( new AvatarItemResource(eBodyCategory.FACE, "IconFace01Style02", string.Empty, string.Empty) );
            avatarFaces.Add( new AvatarItemResource(eBodyCategory.FACE, "IconFace01Style03", string.Empty, string.Empty) );
            avatarFaces.Add( new AvatarItemResource(eBodyCategory.FACE, "IconFace01Style04", string.Empty, string.Empty) );
            // note: for faces, the 3d model shouldn't use a texture, as there's no feature we need to simulate in 3d.

            // EYES
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style01", "FemaleEyesStyle01", string.Empty) );
            // Eyes: 10 entries whose material names lack the 01 that the icon names carry before
            // Style. Positions are not in style order: Style07 and Style09 sit at indices 5 and 6,
            // ahead of Style06 and Style08 at 7 and 8, so index 5 means Style07.
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style02", "FemaleEyesStyle02", string.Empty) );
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style03", "FemaleEyesStyle03", string.Empty) );
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style04", "FemaleEyesStyle04", string.Empty) );
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style05", "FemaleEyesStyle05", string.Empty) );
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style07", "FemaleEyesStyle07", string.Empty) );
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style09", "FemaleEyesStyle09", string.Empty) );
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style06", "FemaleEyesStyle06", string.Empty) );
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style08", "FemaleEyesStyle08", string.Empty) );
            avatarEyes.Add( new AvatarItemResource(eBodyCategory.EYES, "IconEyes01Style10", "FemaleEyesStyle10", string.Empty) );

            // HAIR
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair10Style01", "FemaleHair10Style01", string.Empty) );
            // Hair: 52 entries, the largest list. Numbers that come in two styles for tops and
            // feet come in three here, so hair indices do not line up with top indices, e.g. hair
            // index 3 is IconHair11Style01 while top index 3 is IconTop11Style02.
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair10Style02", "FemaleHair10Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair10Style03", "FemaleHair10Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair11Style01", "FemaleHair11Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair11Style02", "FemaleHair11Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair11Style03", "FemaleHair11Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair12Style01", "FemaleHair12Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair12Style02", "FemaleHair12Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair12Style03", "FemaleHair12Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair07Style01", "FemaleHair07Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair07Style02", "FemaleHair07Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair07Style03", "FemaleHair07Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair09Style01", "FemaleHair09Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair09Style02", "FemaleHair09Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair09Style03", "FemaleHair09Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair06Style01", "FemaleHair06Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair06Style02", "FemaleHair06Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair06Style03", "FemaleHair06Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair08Style01", "FemaleHair08Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair08Style02", "FemaleHair08Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair08Style03", "FemaleHair08Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair03Style01", "FemaleHair03Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair03Style02", "FemaleHair03Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair03Style03", "FemaleHair03Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair04Style01", "FemaleHair04Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair04Style02", "FemaleHair04Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair04Style03", "FemaleHair04Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair05Style01", "FemaleHair05Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair05Style02", "FemaleHair05Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair05Style03", "FemaleHair05Style03", string.Empty) );
            // Single-style numbers 13 to 18 start at index 30. They are followed by 01 and 02 in
            // three styles each and ten single three-digit entries, up to index 51.
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair13Style01", "FemaleHair13Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair14Style01", "FemaleHair14Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair15Style01", "FemaleHair15Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair16Style01", "FemaleHair16Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair17Style01", "FemaleHair17Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair18Style01", "FemaleHair18Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair01Style01", "FemaleHair01Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair01Style02", "FemaleHair01Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair01Style03", "FemaleHair01Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair02Style01", "FemaleHair02Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair02Style02", "FemaleHair02Style02", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair02Style03", "FemaleHair02Style03", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair500Style01", "FemaleHair500Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair502Style01", "FemaleHair502Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair504Style01", "FemaleHair504Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair506Style01", "FemaleHair506Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair508Style01", "FemaleHair508Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair510Style01", "FemaleHair510Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair512Style01", "FemaleHair512Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair514Style01", "FemaleHair514Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair600Style01", "FemaleHair600Style01", string.Empty) );
            avatarHair.Add( new AvatarItemResource(eBodyCategory.HAIR, "IconHair610Style01", "FemaleHair610Style01", string.Empty) );

            // SKINS
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle01", "FemaleSkinStyle01", string.Empty) );
            // Skins: 9 entries whose icon and material names differ only in prefix and run Style01
            // to Style09 in order, so index n holds style n+1. GetItemMaterial reads these
            // materials from Avatars/Materials/Skin.
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle02", "FemaleSkinStyle02", string.Empty) );
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle03", "FemaleSkinStyle03", string.Empty) );
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle04", "FemaleSkinStyle04", string.Empty) );
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle05", "FemaleSkinStyle05", string.Empty) );
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle06", "FemaleSkinStyle06", string.Empty) );
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle07", "FemaleSkinStyle07", string.Empty) );
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle08", "FemaleSkinStyle08", string.Empty) );
            avatarSkins.Add( new AvatarItemResource(eBodyCategory.SKIN, "IconSkinStyle09", "FemaleSkinStyle09", string.Empty) );

            // BRACELETS
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle01", string.Empty, "pfbBraceletStyle01") );
            // Bracelets: 46 entries in Right/Left pairs, each pair sharing one prefab name and
            // having an empty material. The side is carried only by the icon name, since both
            // entries of a pair load the same prefab. Even indices are Right and odd indices Left,
            // e.g. indices 2 and 3 both use pfbBraceletStyle02.
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle01", string.Empty, "pfbBraceletStyle01") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle02", string.Empty, "pfbBraceletStyle02") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle02", string.Empty, "pfbBraceletStyle02") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle05", string.Empty, "pfbBraceletStyle05") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle05", string.Empty, "pfbBraceletStyle05") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle06", string.Empty, "pfbBraceletStyle06") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle06", string.Empty, "pfbBraceletStyle06") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle09", string.Empty, "pfbBraceletStyle09") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle09", string.Empty, "pfbBraceletStyle09") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle10", string.Empty, "pfbBraceletStyle10") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle10", string.Empty, "pfbBraceletStyle10") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle13", string.Empty, "pfbBraceletStyle13") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle13", string.Empty, "pfbBraceletStyle13") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle14", string.Empty, "pfbBraceletStyle14") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle14", string.Empty, "pfbBraceletStyle14") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle17", string.Empty, "pfbBraceletStyle17") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle17", string.Empty, "pfbBraceletStyle17") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle18", string.Empty, "pfbBraceletStyle18") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle18", string.Empty, "pfbBraceletStyle18") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle21", string.Empty, "pfbBraceletStyle21") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle21", string.Empty, "pfbBraceletStyle21") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle22", string.Empty, "pfbBraceletStyle22") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle22", string.Empty, "pfbBraceletStyle22") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle25", string.Empty, "pfbBraceletStyle25") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle25", string.Empty, "pfbBraceletStyle25") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle26", string.Empty, "pfbBraceletStyle26") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle26", string.Empty, "pfbBraceletStyle26") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle29", string.Empty, "pfbBraceletStyle29") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle29", string.Empty, "pfbBraceletStyle29") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle30", string.Empty, "pfbBraceletStyle30") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle30", string.Empty, "pfbBraceletStyle30") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle33", string.Empty, "pfbBraceletStyle33") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle33", string.Empty, "pfbBraceletStyle33") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle34", string.Empty, "pfbBraceletStyle34") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle34", string.Empty, "pfbBraceletStyle34") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle37", string.Empty, "pfbBraceletStyle37") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle37", string.Empty, "pfbBraceletStyle37") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle38", string.Empty, "pfbBraceletStyle38") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle38", string.Empty, "pfbBraceletStyle38") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle41", string.Empty, "pfbBraceletStyle41") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle41", string.Empty, "pfbBraceletStyle41") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle42", string.Empty, "pfbBraceletStyle42") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle42", string.Empty, "pfbBraceletStyle42") );
            // The last pair uses style 500. PreloadAvatarItems pairs textures with prefabs by
            // halves rather than alternately, so the two sources need not give bracelets the same
            // order.
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletRightStyle500", string.Empty, "pfbBraceletStyle500") );
            avatarBracelets.Add( new AvatarItemResource(eBodyCategory.BRACELET, "IconBraceletLeftStyle500", string.Empty, "pfbBraceletStyle500") );

            // WATCHES
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle01", string.Empty, "pfbWatchStyle01") );
            // Watches: 32 entries in the same Right/Left pairing as bracelets, 16 prefabs each
            // used twice; the styles follow the bracelet numbering (01, 02, 05, 06, ...) up to 30,
            // with no 500 entry.
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle01", string.Empty, "pfbWatchStyle01") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle02", string.Empty, "pfbWatchStyle02") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle02", string.Empty, "pfbWatchStyle02") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle05", string.Empty, "pfbWatchStyle05") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle05", string.Empty, "pfbWatchStyle05") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle06", string.Empty, "pfbWatchStyle06") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle06", string.Empty, "pfbWatchStyle06") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle09", string.Empty, "pfbWatchStyle09") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle09", string.Empty, "pfbWatchStyle09") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle10", string.Empty, "pfbWatchStyle10") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle10", string.Empty, "pfbWatchStyle10") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle13", string.Empty, "pfbWatchStyle13") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle13", string.Empty, "pfbWatchStyle13") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle14", string.Empty, "pfbWatchStyle14") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle14", string.Empty, "pfbWatchStyle14") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle17", string.Empty, "pfbWatchStyle17") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle17", string.Empty, "pfbWatchStyle17") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle18", string.Empty, "pfbWatchStyle18") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle18", string.Empty, "pfbWatchStyle18") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle21", string.Empty, "pfbWatchStyle21") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle21", string.Empty, "pfbWatchStyle21") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle22", string.Empty, "pfbWatchStyle22") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle22", string.Empty, "pfbWatchStyle22") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle25", string.Empty, "pfbWatchStyle25") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle25", string.Empty, "pfbWatchStyle25") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle26", string.Empty, "pfbWatchStyle26") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle26", string.Empty, "pfbWatchStyle26") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle29", string.Empty, "pfbWatchStyle29") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle29", string.Empty, "pfbWatchStyle29") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchRightStyle30", string.Empty, "pfbWatchStyle30") );
            avatarWatches.Add( new AvatarItemResource(eBodyCategory.WATCH, "IconWatchLeftStyle30", string.Empty, "pfbWatchStyle30") );

            // NECKLACES
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle01", string.Empty, "pfbNecklaceStyle01") );
            // Necklaces: 21 entries with one prefab per icon and no side, following the bracelet
            // style numbers up to 38 and then 500; like every accessory, they have an empty
            // material name.
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle02", string.Empty, "pfbNecklaceStyle02") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle05", string.Empty, "pfbNecklaceStyle05") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle06", string.Empty, "pfbNecklaceStyle06") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle09", string.Empty, "pfbNecklaceStyle09") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle10", string.Empty, "pfbNecklaceStyle10") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle13", string.Empty, "pfbNecklaceStyle13") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle14", string.Empty, "pfbNecklaceStyle14") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle17", string.Empty, "pfbNecklaceStyle17") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle18", string.Empty, "pfbNecklaceStyle18") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle21", string.Empty, "pfbNecklaceStyle21") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle22", string.Empty, "pfbNecklaceStyle22") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle25", string.Empty, "pfbNecklaceStyle25") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle26", string.Empty, "pfbNecklaceStyle26") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle29", string.Empty, "pfbNecklaceStyle29") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle30", string.Empty, "pfbNecklaceStyle30") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle33", string.Empty, "pfbNecklaceStyle33") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle34", string.Empty, "pfbNecklaceStyle34") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle37", string.Empty, "pfbNecklaceStyle37") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle38", string.Empty, "pfbNecklaceStyle38") );
            avatarNecklaces.Add( new AvatarItemResource(eBodyCategory.NECKLACE, "IconNecklacesStyle500", string.Empty, "pfbNecklaceStyle500") );

            // GLASSES
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle01", string.Empty, "pfbGlassesStyle01") );
            // Glasses: 24 entries, one prefab each, continuing the same numbering pattern up to
            // styles 45 and 46. GetItemPrefab looks these prefabs up under
            // Avatars/Prefabs/Accessories/Glasses.
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle02", string.Empty, "pfbGlassesStyle02") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle05", string.Empty, "pfbGlassesStyle05") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle06", string.Empty, "pfbGlassesStyle06") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle09", string.Empty, "pfbGlassesStyle09") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle10", string.Empty, "pfbGlassesStyle10") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle13", string.Empty, "pfbGlassesStyle13") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle14", string.Empty, "pfbGlassesStyle14") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle17", string.Empty, "pfbGlassesStyle17") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle18", string.Empty, "pfbGlassesStyle18") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle21", string.Empty, "pfbGlassesStyle21") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle22", string.Empty, "pfbGlassesStyle22") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle25", string.Empty, "pfbGlassesStyle25") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle26", string.Empty, "pfbGlassesStyle26") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle29", string.Empty, "pfbGlassesStyle29") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle30", string.Empty, "pfbGlassesStyle30") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle33", string.Empty, "pfbGlassesStyle33") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle34", string.Empty, "pfbGlassesStyle34") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle37", string.Empty, "pfbGlassesStyle37") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle38", string.Empty, "pfbGlassesStyle38") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle41", string.Empty, "pfbGlassesStyle41") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle42", string.Empty, "pfbGlassesStyle42") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle45", string.Empty, "pfbGlassesStyle45") );
            avatarGlasses.Add( new AvatarItemResource(eBodyCategory.GLASSES, "IconGlassesStyle46", string.Empty, "pfbGlassesStyle46") );

        }
    }

    // Builds the item lists from the resource folders and logs the matching hardcoded lines.
    void PreloadAvatarItems () {
        // Loads every Texture2D and Material in the tops folders at once. The loop below pairs the
        // two arrays purely by position, so the i-th texture in the order Resources.LoadAll
        // returns gets the i-th material.
        UnityEngine.Object[] Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Tops", typeof(Texture2D));
        UnityEngine.Object[] Mats = Resources.LoadAll("Avatars/Materials/Tops", typeof(Material));
        // Tops have no prefabs. This same path is read for every non-accessory category, and when
        // LoadAll finds nothing there the array is empty, so each prefab name stays string.Empty.
        UnityEngine.Object[] Prefabs = Resources.LoadAll("Avatars/Prefabs/NULL", typeof(Transform));
        // printLine gathers one Add statement per loaded texture across all categories and is
        // logged once at the end. mat_name and prefab_name are reassigned for each item, and print
        // holds the text so far before each append.
        string printLine = string.Empty;
        string mat_name = string.Empty;
        string prefab_name = string.Empty;
        string print;
        // An empty texture folder skips the category entirely and leaves its list empty, so
        // GetAvatarDataList returns an empty list for it rather than null.
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                // When any materials exist, there must be at least as many as textures, since Mats
                // is indexed by the texture index i; with no materials at all, every item gets an
                // empty material name. The prefab line below follows the same rule.
                mat_name = (Mats.Length > 0) ? Mats[i].name : string.Empty;
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                // Items are appended in texture order, so GetItemIndex positions for preloaded
                // tops follow the order LoadAll returned rather than the order of the hardcoded
                // list.
                avatarTops.Add(new AvatarItemResource(eBodyCategory.TOP, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                // Appends a tab-indented line in the shape of the hardcoded Add calls, ending in a
                // newline. For example, texture IconTop10Style01 with material FemaleTop10Style01
                // and no prefab yields an Add call with the arguments "IconTop10Style01",
                // "FemaleTop10Style01" and an empty string literal, each followed by a space
                // before its comma.
                printLine = print + "\t\t\tavatarTops.Add(new AvatarItemResource(eBodyCategory.TOP, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            // A blank line separates each category's block in the logged text.
            printLine += "\n";
        } else {
            // The warning is logged and the method goes on to the next category; the tops list
            // stays empty.
            Utils.DebugLog("Warning : Resources : Tops data load unsuccessful!");
        }
        // Legs repeat the tops steps with the legs folders, list and enum value; skirts, feet,
        // eyes, hair and skin below follow the same steps.
        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Legs", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/Legs", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/NULL", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = (Mats.Length > 0) ? Mats[i].name : string.Empty;
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarLegs.Add(new AvatarItemResource(eBodyCategory.LEGS, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarLegs.Add(new AvatarItemResource(eBodyCategory.LEGS, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Legs data load unsuccessful!");
        }

        // Skirts: same steps, reading textures and materials from folders named Skirts, the folder
        // GetItemMaterial uses for SKIRT.
        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Skirts", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/Skirts", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/NULL", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = (Mats.Length > 0) ? Mats[i].name : string.Empty;
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarSkirts.Add(new AvatarItemResource(eBodyCategory.SKIRT, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarSkirts.Add(new AvatarItemResource(eBodyCategory.SKIRT, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Skirts data load unsuccessful!");
        }

        // Feet: same steps, using the Feet texture and material folders.
        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Feet", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/Feet", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/NULL", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = (Mats.Length > 0) ? Mats[i].name : string.Empty;
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarFeet.Add(new AvatarItemResource(eBodyCategory.FEET, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarFeet.Add(new AvatarItemResource(eBodyCategory.FEET, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Feet data load unsuccessful!");
        }

        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Faces", typeof(Texture2D));
        // Faces read materials from the NULL materials path as well as the NULL prefab path.
        // Unless assets are stored there, every face gets empty material and prefab names, as the
        // hardcoded faces have.
        Mats = Resources.LoadAll("Avatars/Materials/NULL", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/NULL", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = (Mats.Length > 0) ? Mats[i].name : string.Empty;
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarFaces.Add(new AvatarItemResource(eBodyCategory.FACE, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarFaces.Add(new AvatarItemResource(eBodyCategory.FACE, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Face data load unsuccessful!");
        }

        // Eyes: same steps. Because textures and materials are paired by position, their LoadAll
        // orders must correspond for each eye icon to get its own material.
        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Eyes", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/Eyes", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/NULL", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = (Mats.Length > 0) ? Mats[i].name : string.Empty;
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarEyes.Add(new AvatarItemResource(eBodyCategory.EYES, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarEyes.Add(new AvatarItemResource(eBodyCategory.EYES, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Eyes data load unsuccessful!");
        }

        // Hair: same steps; the number of hair materials must keep pace with the number of hair
        // icons for the positional pairing to hold.
        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Hair", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/Hair", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/NULL", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = (Mats.Length > 0) ? Mats[i].name : string.Empty;
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarHair.Add(new AvatarItemResource(eBodyCategory.HAIR, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarHair.Add(new AvatarItemResource(eBodyCategory.HAIR, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Hair data load unsuccessful!");
        }

        // Skin loads from the singular Skin folders, the same folder name GetIconTexture and
        // GetItemMaterial use for SKIN.
        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Skin", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/Skin", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/NULL", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = (Mats.Length > 0) ? Mats[i].name : string.Empty;
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarSkins.Add(new AvatarItemResource(eBodyCategory.SKIN, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarSkins.Add(new AvatarItemResource(eBodyCategory.SKIN, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Skin data load unsuccessful!");
        }

        // Accessories swap roles. Materials come from the NULL path, but mat_name is set to empty
        // for every accessory item whatever that array holds, while prefabs come from the same
        // accessory folders GetItemPrefab reads.
        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Bracelets", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/NULL", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/Accessories/Bracelets", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = string.Empty;
                // Bracelet textures are split into two halves that reuse the same prefabs. With 6
                // textures the half is 3, so indices 0 to 2 take Prefabs[0] to Prefabs[2] and
                // indices 3 to 5 take them again in the same order. With 5 textures, integer
                // division makes the half 2, so indices 0 and 1 take Prefabs[0] and [1], and
                // indices 2, 3 and 4 take Prefabs[0], [1] and [2]. The prefab array needs as many
                // entries as the larger half.
                prefab_name = (i < Textures.Length / 2) ? ((Prefabs.Length > 0) ? Prefabs[i].name : string.Empty) : ((Prefabs.Length > 0) ? Prefabs[i - Textures.Length / 2].name : string.Empty);
                avatarBracelets.Add(new AvatarItemResource(eBodyCategory.BRACELET, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarBracelets.Add(new AvatarItemResource(eBodyCategory.BRACELET, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Bracelets data load unsuccessful!");
        }

        // Watches use the same half-split pairing as bracelets, with the Watches texture and
        // prefab folders, so the first and second halves of the watch textures map onto the same
        // prefab sequence.
        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Watches", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/NULL", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/Accessories/Watches", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = string.Empty;
                prefab_name = (i < Textures.Length / 2) ? ((Prefabs.Length > 0) ? Prefabs[i].name : string.Empty) : ((Prefabs.Length > 0) ? Prefabs[i - Textures.Length / 2].name : string.Empty);
                avatarWatches.Add(new AvatarItemResource(eBodyCategory.WATCH, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarWatches.Add(new AvatarItemResource(eBodyCategory.WATCH, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Watches data load unsuccessful!");
        }

        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Necklaces", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/NULL", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/Accessories/Necklaces", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = string.Empty;
                // Necklaces pair one prefab per texture, so the prefab index equals the texture
                // index. A non-empty prefab array must be at least as long as the texture array.
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarNecklaces.Add(new AvatarItemResource(eBodyCategory.NECKLACE, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarNecklaces.Add(new AvatarItemResource(eBodyCategory.NECKLACE, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Necklaces data load unsuccessful!");
        }

        Textures = Resources.LoadAll("Avatars/Textures/ScrollListItems/Glasses", typeof(Texture2D));
        Mats = Resources.LoadAll("Avatars/Materials/NULL", typeof(Material));
        Prefabs = Resources.LoadAll("Avatars/Prefabs/Accessories/Glasses", typeof(Transform));
        if (Textures.Length > 0) {
            for (int i = 0; i < Textures.Length; i++) {
                mat_name = string.Empty;
                // Glasses use the same one-to-one pairing as necklaces, with the Glasses folders
                // that GetItemPrefab also reads.
                prefab_name = (Prefabs.Length > 0) ? Prefabs[i].name : string.Empty;
                avatarGlasses.Add(new AvatarItemResource(eBodyCategory.GLASSES, Textures[i].name, mat_name, prefab_name));
                print = printLine;
                printLine = print + "\t\t\tavatarGlasses.Add(new AvatarItemResource(eBodyCategory.GLASSES, \"" + Textures[i].name + "\" , \"" + mat_name + "\" , \"" + prefab_name + "\") );\n";
            }
            printLine += "\n";
        } else {
            Utils.DebugLog("Warning : Resources : Glasses data load unsuccessful!");
        }

        // Logs the accumulated text in one call, with a block for each category that loaded
        // textures. A category that found no textures contributes nothing here beyond its earlier
        // warning.
        Utils.DebugLog(printLine);
    }
}
