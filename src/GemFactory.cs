/*
 * Spawns the Gem prefab from Resources as a child of the arena and initialises it with its slot
 * and type; CreateRandom picks a random colour.
 */
using UnityEngine;

public static class GemFactory
{
    public static Gem Create(Location location, Vector3 position, GemType type)
    {
        GameObject gemObject = (GameObject)Object.Instantiate(Resources.Load("Gem"), position, Quaternion.identity, Arena.Instance.transform);
        Gem gem = gemObject.GetComponent<Gem>();
        gem.Init(type, location);
        return gem;
    }

    public static Gem CreateRandom(Location location, Vector3 position)
    {
        return Create(location, position, Gem.RandomNormal());
    }
}
