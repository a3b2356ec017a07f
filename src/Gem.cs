/*
 * Each frame the gem moves a fixed distance toward its target: MoveTo sets a new target so the gem
 * animates there, JumpTo places it instantly, and InPlace reports arrival. DestroyGem plays an
 * effect, marks the gem unmatchable and removes it after the given delay.
 */
using UnityEngine;

/// <summary>
/// A gem on the board (the "Gem" prefab). It slides to the slot it is given and shows its type's
/// sprite.
/// </summary>
public class Gem : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    private GemType type;
    private Location location;
    private Vector3 target;
    private bool isMatchable = true;

    private const float SPEED = 10f;

    public GemType Type { get { return type; } }
    public Location Location { get { return location; } }
    public bool IsMatchable { get { return isMatchable; } }
    /// <summary>
    /// Exact equality works because Update's last step lands exactly on the target.
    /// </summary>
    public bool InPlace { get { return transform.position == target; } }

    public void Init(GemType gemType, Location slot)
    {
        type = gemType;
        location = slot;
        // The target starts at the spawn position, so a new gem stays put until moved.
        target = transform.position;
        spriteRenderer.sprite = Assets.instance.Sprite(type);
    }

    void Update()
    {
        float distance = Vector3.Distance(transform.position, target);
        if (distance > 0)
        {
            // t = SPEED·dt/distance makes each step SPEED·dt units long, 10 units a second: 2
            // units away at dt 0.02 gives t 0.1 and a 0.2-unit step; once t reaches 1 Lerp clamps
            // and the gem lands exactly.
            transform.position = Vector3.Lerp(transform.position, target, SPEED * Time.deltaTime / distance);
        }
    }

    public void MoveTo(Location slot)
    {
        location = slot;
        target = Arena.Instance.SlotToWorldPosition(slot);
    }

    public void JumpTo(Vector3 position, Location slot)
    {
        location = slot;
        target = position;
        transform.position = position;
    }

    public void DestroyGem(float delay)
    {
        // IsMatchable turns false at once, while the object itself lives until the delay ends.
        isMatchable = false;
        Effects.instance.PlayEffect1(transform.position, Assets.instance.Color(type));
        Destroy(gameObject, delay);
    }

    public static GemType RandomNormal()
    {
        // Range's integer upper bound is exclusive, so only the types before Fuel, the colours,
        // come out.
        return (GemType)Random.Range(0, (int)GemType.Fuel);
    }
}
