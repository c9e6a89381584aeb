/*
 * Builds the level prefab for each element id, all placed under StandIn.PrefabHolder. Walls get a
 * tiled, coloured sprite renderer, an auto-tiling box collider and a Wall-derived component; the
 * ghost and moveable walls then add their own fields. Pickups share Base, which adds a trigger
 * collider, an animator, an audio source and a particle child, and stores them in the Pickup
 * component. Potions also set their potionType, and the orb adds a tag and a hidden burst
 * particle.
 */
using UnityEngine;
using TMPro;

// The Element.spawnedObject prefab of each element id (and the text decoration) that GM.LoadLevel
// instantiates, kept under StandIn.PrefabHolder. Id 0 (spawn point) is not instantiated: null.
public static class LevelPrefabs
{
    public static GameObject Make(int id)
    {
        // Ids follow the element order in Assets, from 1 for the edge wall to 12 for the star; any
        // other id, 0 included, falls through to null.
        switch (id)
        {
            case 1: return Wall<Wall>("EdgeWall", new Color(0.3f, 0.3f, 0.35f));
            case 2: return Wall<Wall>("Wall", new Color(0.5f, 0.6f, 0.5f));
            case 3: return Wall<HazardWall>("HazardWall", new Color(0.8f, 0.2f, 0.2f));
            case 4: return Ghost();
            case 5: return Moveable();
            case 6: return Orb();
            case 7: return Pickup<SmallPickup>("Small");
            case 8: return Pickup<LargePickup>("Large");
            case 9: return Pickup<GravityPickup>("Gravity");
            case 10: return Potion<FeatherPotion>("Feather", potionType.feather);
            // The invincible potion is given potionType.star.
            case 11: return Potion<InvinciblePotion>("Invincible", potionType.star);
            case 12: return Pickup<MarioStarPickup>("Star");
        }
        return null;
    }

    public static GameObject MakeText()
    {
        GameObject go = Prefab("Text", true);
        TextMeshProUGUI text = go.AddComponent<TextMeshProUGUI>();
        text.fontSize = 36;
        return go;
    }

    static GameObject Prefab(string name, bool rect = false)
    {
        GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(StandIn.PrefabHolder.transform, false);
        return go;
    }

    /// <summary>
    /// T must derive from Wall, so the ghost and moveable walls reuse this base and the colour
    /// tints their sprite renderer.
    /// </summary>
    static GameObject Wall<T>(string name, Color colour) where T : Wall
    {
        GameObject go = Prefab(name);
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.color = colour;
        sr.drawMode = SpriteDrawMode.Tiled;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        // autoTiling makes the collider follow the tiled sprite's size.
        box.autoTiling = true;
        go.AddComponent<T>();
        return go;
    }

    static GameObject Ghost()
    {
        GameObject go = Wall<GhostWall>("GhostWall", new Color(0.6f, 0.8f, 1f, 0.8f));
        GhostWall ghost = go.GetComponent<GhostWall>();
        ghost.boxColl = go.GetComponent<BoxCollider2D>();
        // The active colour matches the sprite tint, and the inactive colour is fully transparent.
        ghost.activeColour = new Color(0.6f, 0.8f, 1f, 0.8f);
        ghost.deActiveColour = Color.clear;
        return go;
    }

    static GameObject Moveable()
    {
        GameObject go = Wall<MoveableWall>("MoveableWall", new Color(0.7f, 0.5f, 0.3f));
        MoveableWall wall = go.GetComponent<MoveableWall>();
        wall.rb = go.AddComponent<Rigidbody2D>();
        // FreezeRotation keeps the moveable wall from turning.
        wall.rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        // The basket is an empty child at the wall's local origin.
        wall.basket = new GameObject("Basket");
        wall.basket.transform.SetParent(go.transform, false);
        return go;
    }

    static T Base<T>(string name, out GameObject go) where T : Pickup
    {
        go = Prefab(name);
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.drawMode = SpriteDrawMode.Tiled;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        // A trigger collider means the pickup reports contact instead of blocking movement.
        box.isTrigger = true;
        box.autoTiling = true;
        Animator anim = go.AddComponent<Animator>();
        AudioSource aS = go.AddComponent<AudioSource>();
        GameObject particles = new GameObject("Particles");
        particles.transform.SetParent(go.transform, false);
        // The component is added after its parts exist, so its fields can be filled in straight
        // away.
        T p = go.AddComponent<T>();
        p.sr = sr;
        p.anim = anim;
        p.aS = aS;
        p.particleParent = particles;
        p.particles = particles.AddComponent<ParticleSystem>();
        return p;
    }

    static GameObject Pickup<T>(string name) where T : Pickup
    {
        // Only the GameObject is returned; the component Base gives back is not needed.
        Base<T>(name, out GameObject go);
        return go;
    }

    static GameObject Potion<T>(string name, potionType type) where T : PotionPickup
    {
        // The potion type is set on the component that Base returns.
        Base<T>(name, out GameObject go).type = type;
        return go;
    }

    static GameObject Orb()
    {
        ObjectivePickup orb = Base<ObjectivePickup>("Orb", out GameObject go);
        // Only the orb gets the "Pickup" tag.
        go.tag = "Pickup";
        orb.pickupParticle = new GameObject("Burst");
        orb.pickupParticle.transform.SetParent(go.transform, false);
        orb.pickupParticle.AddComponent<ParticleSystem>();
        // The burst object starts inactive.
        orb.pickupParticle.SetActive(false);
        return go;
    }
}
