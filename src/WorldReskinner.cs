/*
 * Serializable set of grass, rock, platform and ground textures, tagged with a ProjectType.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldSkinSet
{
    public ProjectType project;
    public Texture tex_grass;
    public Texture tex_rock;
    public Texture tex_platform;
    public Texture tex_ground;
}

public class WorldReskinner : MonoBehaviour
{
}
