using UnityEngine;

public class TerrainGenerator : MonoBehaviour
{
    public GameObject fuelItemPrefab;

    public const float STRETCH_LENGTH = 5f;

    private static TerrainGenerator terrainGenerator;
    public static TerrainGenerator instance
    {
        get
        {
            if (terrainGenerator == null)
            {
                terrainGenerator = FindObjectOfType<TerrainGenerator>();
                if (terrainGenerator == null)
                {
                    Debug.Log("You must have at least one terrain generator in the scene.");
                }
            }
            return terrainGenerator;
        }
    }

    /// <summary>
    /// A road piece a stretch along z, and a fuel item across the lanes in the middle of each
    /// stretch that has a fuel bonus.
    /// </summary>
    public void Draw(Track track)
    {
        for (int i = 0; i < track.challenges.Count; i++)
        {
            Vector3 middle = new Vector3(0, 0, (i + 0.5f) * STRETCH_LENGTH);
            GameObject road = new GameObject("Road " + (i + 1));
            road.transform.SetParent(transform);
            road.transform.position = middle;

            int bonus = track.challenges[i].fuelBonus;
            if (bonus > 0)
            {
                GameObject fuelItem = Instantiate(fuelItemPrefab, middle, Quaternion.identity, transform);
                fuelItem.GetComponent<FuelItem>().AddFuel(bonus);
            }
        }
    }
}
