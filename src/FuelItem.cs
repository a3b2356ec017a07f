/*
 * A fuel pickup that gives its fuel to the local player when touched, by either collision or
 * trigger, then plays a sound and destroys itself; other objects and non-local players leave it in
 * place.
 */
using UnityEngine;

public class FuelItem : MonoBehaviour
{
    /// <summary>
    /// The whole amount is handed over in one pickup; AddFuel lets other code raise it beforehand.
    /// </summary>
    public int fuel;
    public void AddFuel(int amount)
    {
        fuel += amount;
    }

    void OnCollisionEnter(Collision col)
    {
        var user = col.gameObject.GetComponent<UserController1>();
        if (user != null && user.isLocal)
        {
            user.AdjustFuel(fuel);
            AudioManager.instance.PlayEndTurn();
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var user = other.gameObject.GetComponent<UserController1>();
        if (user != null && user.isLocal)
        {
            user.AdjustFuel(fuel);
            AudioManager.instance.PlayEndTurn();
            Destroy(this.gameObject);
        }
    }
}
