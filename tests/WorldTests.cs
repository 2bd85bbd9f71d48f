/*
 * Each test builds a small scene in Play.Load, wires one component with Host.Fill, and checks its
 * effect after a few frames. The checks cover which step or impact clip an AudioSource holds and
 * at what pitch, whether a particle system plays, how deep snow mesh vertices sink, where a
 * falling body is put back, and how a dog turns and pushes. Box is the shared helper for a named
 * object with a box collider centred on its position.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Sounds, snow, falling and the dog, each in a small scene.
/// </summary>
public class WorldTests
{
    private static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        GameObject made = new GameObject(name);
        made.transform.position = position;
        made.AddComponent<BoxCollider>().size = size;
        return made;
    }

    [Fact]
    public void StepsPlayTheClipOfTheStrongestTerrainLayerOrOfWoodAndStoneOncePerContact()
    {
        Texture grass = new Texture(), sand = new Texture();
        AudioClip grassStep = new AudioClip(), sandStep = new AudioClip(), woodStep = new AudioClip(), stoneStep = new AudioClip();
        AudioSource sound = null;
        Play.Load(() =>
        {
            GameObject meadow = new GameObject("Meadow");
            // The collider's centre is scaled with the object, giving a world centre of (5, -0.5,
            // 5) and a size of 10 by 1 by 10. Its top face at y 0 therefore covers the same x 0 to
            // 10, z 0 to 10 square as the terrain.
            meadow.AddComponent<BoxCollider>().center = new Vector3(0.5f, -0.5f, 0.5f);
            meadow.transform.localScale = new Vector3(10, 1, 10);
            // The alphamap is 2 by 2 cells over the 10 by 10 terrain, indexed as [z row, x column,
            // layer]. Cell [0, 1] holds grass 0.2 and sand 0.8, and that cell is the x 5 to 10, z
            // 0 to 5 quarter.
            TerrainData data = new TerrainData
            {
                size = new Vector3(10, 1, 10),
                terrainLayers = new[] { new TerrainLayer { diffuseTexture = grass }, new TerrainLayer { diffuseTexture = sand } }
            };
            // Sand is strongest at x 5 to 10, z 0 to 5; grass elsewhere.
            data.SetAlphamaps(0, 0, new float[,,] { { { 0.9f, 0.1f }, { 0.2f, 0.8f } }, { { 0.9f, 0.1f }, { 0.9f, 0.1f } } });
            meadow.AddComponent<Terrain>().terrainData = data;
            Box("WoodSurface", new Vector3(20, -0.5f, 0), new Vector3(4, 1, 4));
            Box("StoneSurface", new Vector3(30, -0.5f, 0), new Vector3(4, 1, 4));

            GameObject hoof = new GameObject("Hoof");
            // The hoof starts 0.2 above the sand cell, within the 0.5 height, so the first frame
            // counts as a contact and plays the sand clip.
            hoof.transform.position = new Vector3(7.5f, 0.2f, 2.5f);
            sound = hoof.AddComponent<AudioSource>();
            Host.Fill(hoof.AddComponent<ClopSound>(), new
            {
                TextureSounds = new[] { new { Albedo = grass, Clip = new[] { grassStep } }, new { Albedo = sand, Clip = new[] { sandStep } } },
                WoodTextureSound = new { Clip = new[] { woodStep } },
                StoneTextureSound = new { Clip = new[] { stoneStep } },
                height = 0.5f
            });
        });
        Transform hoof = GameObject.Find("Hoof").transform;
        Play.Frames(1);
        Assert.Same(sandStep, sound.clip);
        Assert.True(sound.isPlaying);

        // The clip is cleared and the hoof is slid onto grass without lifting, so it stays in the
        // same contact and nothing new is assigned.
        sound.clip = null;
        hoof.position = new Vector3(2.5f, 0.2f, 2.5f);
        Play.Frames(1);
        Assert.Null(sound.clip);

        foreach ((Vector3 spot, AudioClip clip, float low) in new[]
        {
            (new Vector3(2.5f, 0.2f, 2.5f), grassStep, 1f), (new Vector3(20, 0.2f, 0), woodStep, 1f), (new Vector3(30, 0.2f, 0), stoneStep, 1.2f)
        })
        {
            // Raising the hoof one unit, above the 0.5 height, for a frame ends the contact, and
            // lowering it again starts a new one.
            hoof.position = spot + Vector3.up;
            Play.Frames(1);
            hoof.position = spot;
            Play.Frames(1);
            Assert.Same(clip, sound.clip);
            // Grass and wood steps are pitched between 1 and 1.2, and stone steps between 1.2 and
            // 1.4.
            Assert.InRange(sound.pitch, low, low + 0.2f);
        }
    }

    [Fact]
    public void ImpactsPlayTheLoudOrSlightClipByImpulseAndTheBreathBursts()
    {
        AudioClip loud = new AudioClip(), slight = new AudioClip();
        ParticleSystem breath = null;
        Play.Load(() =>
        {
            Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
            foreach ((string name, float mass) in new[] { ("Heavy", 10f), ("Light", 2f), ("Feather", 0.5f) })
            {
                // The props sit at x 30, 6 and 1.5 with their bottoms 0.05 above the ground's top,
                // and each falls at 5 units per second, so the heavier the prop the larger its
                // impact impulse.
                GameObject prop = Box(name, new Vector3(mass * 3, 0.55f, 0), Vector3.one);
                Rigidbody body = prop.AddComponent<Rigidbody>();
                body.mass = mass;
                body.velocity = new Vector3(0, -5, 0);
                prop.AddComponent<AudioSource>();
                Host.Fill(prop.AddComponent<PropSound>(), new { Loud = loud, Slight = slight });
            }
            breath = new GameObject("Breath").AddComponent<ParticleSystem>();
            Host.Fill(new GameObject("Muzzle").AddComponent<BreathParticleCtrl>(), new { effect = breath });
        });
        Play.Frames(2);
        Assert.Same(loud, Play.Find<AudioSource>("Heavy").clip);
        Assert.Same(slight, Play.Find<AudioSource>("Light").clip);
        // The heavy prop plays the loud clip and the light one the slight clip, while the
        // feather's impact is too weak to play anything.
        Assert.False(Play.Find<AudioSource>("Feather").isPlaying);

        Object.FindFirstObjectByType<BreathParticleCtrl>().BurstBreath();
        // The burst starts the effect at once, with no frame in between.
        Assert.True(breath.isPlaying);
    }

    [Fact]
    public void SnowSinksUnderTheWalkerInBandsAndFlattensOnQuit()
    {
        Mesh mesh = new Mesh();
        Transform walker = null;
        Play.Load(() =>
        {
            // The vertices lie 0, 1.8, 2.5 and 3 units from the walker at the origin.
            mesh.vertices = new[] { Vector3.zero, new Vector3(1.8f, 0, 0), new Vector3(2.5f, 0, 0), new Vector3(3, 0, 0) };
            GameObject snow = new GameObject("Snow");
            snow.AddComponent<MeshFilter>().mesh = mesh;
            snow.AddComponent<MeshCollider>().sharedMesh = mesh;
            walker = new GameObject("Walker").transform;
            Host.Fill(snow.AddComponent<SnowTramp>(), new { Tramp = walker });
        });
        Play.Frames(1);
        Assert.Equal(-0.15f, mesh.vertices[0].y, 3);
        Play.Frames(30);
        float[] depths = System.Array.ConvertAll(mesh.vertices, v => v.y);
        // After 31 frames the nearest vertex has sunk most, the one at 1.8 about half as deep, the
        // one at 2.5 about a quarter as deep, and the one at 3 not at all.
        Assert.InRange(depths[0], -1.65f, -1.5f);
        Assert.InRange(depths[1], -0.9f, -0.75f);
        Assert.InRange(depths[2], -0.525f, -0.375f);
        Assert.Equal(0, depths[3]);

        walker.position = new Vector3(20, 0, 0);
        Play.Frames(1);
        // Walking away leaves the dent as it was.
        Assert.Equal(depths[0], mesh.vertices[0].y);
        Application.Quit();
        // Quitting flattens every vertex back to 0.
        Assert.All(mesh.vertices, v => Assert.Equal(0, v.y));
    }

    [Fact]
    public void WhatFallsIntoTheAbyssGoesBackToTheFirstChildsSpot()
    {
        Play.Load(() =>
        {
            // The trigger spans y -25 to -15, and the stone is placed inside it at y -16.
            GameObject abyss = Box("Abyss", new Vector3(0, -20, 0), new Vector3(100, 10, 100));
            abyss.GetComponent<BoxCollider>().isTrigger = true;
            abyss.AddComponent<FaliingPrevent>();
            GameObject back = new GameObject("Back");
            back.transform.SetParent(abyss.transform, false);
            // Back is the abyss's first child, placed by world position, and its spot at (1, 5, 1)
            // is where the stone must end up.
            back.transform.position = new Vector3(1, 5, 1);
            Box("Stone", new Vector3(0, -16, 0), Vector3.one).AddComponent<Rigidbody>();
        });
        Play.Frames(3);
        Assert.InRange(Vector3.Distance(GameObject.Find("Stone").transform.position, new Vector3(1, 5, 1)), 0, 0.1f);
    }

    [Fact]
    public void TheDogTurnsToTheBallOnTheYawAloneAndPushesOnlyBeyondSensetive()
    {
        Play.Load(() =>
        {
            GameObject dog = new GameObject("Dog");
            // The dog starts pitched 10 degrees, with gravity off so that only the dog changes its
            // velocity.
            dog.transform.rotation = Quaternion.Euler(new Vector3(10, 0, 0));
            dog.AddComponent<Rigidbody>().useGravity = false;
            Host.Fill(dog.AddComponent<Dog>(), new { Ball = new GameObject("Ball").transform });
            GameObject.Find("Ball").transform.position = new Vector3(100, 0, 100);
        });
        Play.Frames(3);
        Transform dog = GameObject.Find("Dog").transform;
        Rigidbody body = dog.GetComponent<Rigidbody>();
        Vector3 toBall = GameObject.Find("Ball").transform.position - dog.position;
        // Atan2 of x over z gives the heading measured from +z toward +x. For a ball at (100, 0,
        // 100) seen from near the origin, that is about 45 degrees.
        float yaw = Mathf.Atan2(toBall.x, toBall.z) * Mathf.Rad2Deg;
        Assert.InRange(dog.rotation.eulerAngles.y, yaw - 0.1f, yaw + 0.1f);
        // The pitch is still 10, so only the yaw was turned.
        Assert.InRange(dog.rotation.eulerAngles.x, 9.9f, 10.1f);
        Assert.True(body.velocity.magnitude > 100);

        Vector3 before = body.velocity;
        GameObject.Find("Ball").transform.position = dog.position;
        Play.Frames(1);
        // With the ball at the dog's own position, within Sensetive, no push is added and the
        // velocity stays exactly as it was.
        Assert.True(body.velocity == before);
    }
}
