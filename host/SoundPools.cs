using UnityEngine;

/// <summary>
/// The level's sound pools, under "SFXPools": the damage sounds by kind of object (and the ship's
/// shield hits, "ship/Shields"), the explosion sounds (and the boss's), and the weapon sounds. Each
/// pool script collects, in its Start, the children of its named groups whose names hold its marker
/// text ("genericDamage", "5sideDamage", "ballisticFire", ...), so every entry is named after its
/// clip, and every group the pools index has at least one entry.
/// </summary>
public static class SoundPools
{
    public static void Build()
    {
        Transform pools = Scenes.Obj("SFXPools", null, Vector3.zero).transform;

        GameObject damage = Scenes.Obj("ObjectDamageSFXPools", pools, Vector3.zero);
        Group(damage.transform, "generic", "sfx/damage/", "genericDamage01", "genericDamage02", "genericDamage03");
        Group(damage.transform, "5side", "sfx/damage/", "5sideDamage01", "5sideDamage02");
        Group(damage.transform, "7side", "sfx/damage/", "7sideDamage01", "7sideDamage02");
        Group(damage.transform, "9side", "sfx/damage/", "9sideDamage01", "9sideDamage02");
        Group(damage.transform, "11side", "sfx/damage/", "11sideDamage01", "11sideDamage02");
        Group(damage.transform, "Spider", "sfx/damage/", "spiderDamage01", "spiderDamage02");
        Group(damage.transform, "asteroids", "sfx/damage/", "asteroidDamage01", "asteroidDamage02");
        Group(damage.transform, "NoDamage", "sfx/damage/", "invuln01");
        Group(damage.transform, "07Boss", "sfx/damage/", "07BossDamage01");
        // The ship's shield hits: sources and their low-pass filter on one object, which ShieldEffect and PlayerSFX find by path.
        GameObject shields = Scenes.Obj("Shields", Scenes.Obj("ship", damage.transform, Vector3.zero).transform, Vector3.zero, typeof(AudioLowPassFilter));
        foreach (string clip in new[] { "shieldColl01", "shieldColl02", "shieldColl03" }) Source(shields, "sfx/damage/" + clip);
        shields.GetComponent<AudioLowPassFilter>().cutoffFrequency = 22000f; // as PlayerSFX.SetShieldLowPassFilter leaves level 0
        damage.AddComponent<ObjectDamageSFXPool>();

        GameObject explosions = Scenes.Obj("ObjectExplosionSFXPools", pools, Vector3.zero);
        Group(explosions.transform, "generic", "sfx/explosions/", "genericExplosion01", "genericExplosion02", "genericExplosion03");
        Group(explosions.transform, "asteroids", "sfx/explosions/", "asteroidExplosion01", "asteroidExplosion02");
        Group(explosions.transform, "07Boss", "sfx/explosions/", "07BossExplosion");
        explosions.AddComponent<ObjectExplosionSFXPool>();

        GameObject weapons = Scenes.Obj("WeaponSFXPools", pools, Vector3.zero);
        Transform generic = Scenes.Obj("generic", weapons.transform, Vector3.zero).transform;
        Group(generic, "ballistic", "sfx/weapons/", "ballisticFire01", "ballisticFire02", "ballisticFire03");
        Group(weapons.transform, "mainGun", "sfx/weapons/", "ballisticFire01", "ballisticFire02", "ballisticFire03");
        Group(weapons.transform, "QuadBarrel", "sfx/weapons/", "quadBarrelFire01", "quadBarrelFire02");
        Group(weapons.transform, "Missile", "sfx/weapons/", "missileLaunch01", "missileLaunch02");
        Group(weapons.transform, "HelixBombDrops", "sfx/weapons/", "helixBombDrop01", "helixBombDrop02");
        weapons.AddComponent<WeaponSFXPool>();
    }

    /// <summary>A group of entries, each an object named after its clip with one source of it.</summary>
    static void Group(Transform parent, string name, string folder, params string[] clips)
    {
        Transform group = Scenes.Obj(name, parent, Vector3.zero).transform;
        foreach (string clip in clips) Source(Scenes.Obj(clip, group, Vector3.zero), folder + clip);
    }

    static AudioSource Source(GameObject go, string clip)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = (AudioClip)Resources.Load(clip);
        if (source.clip == null) Debug.LogError("No sound " + clip);
        return source;
    }
}
