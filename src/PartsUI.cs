/*
 * Drives the in-race HUD for the local racer. Each frame Update reads Race.instance.localPlayer
 * and refreshes the out-of-fuel indicator, the input mask, the damage number, the turn timer, the
 * fuel bar and every part slot. The instance accessor finds the scene's PartsUI lazily and caches
 * it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PartsUI : MonoBehaviour
{
    public GameObject partContainer;
    public GameObject mask;
    public Image turnTimer;
    public Image healthBar;
    public UiPart[] uiParts;
    public TextMeshProUGUI damageText;
    public GameObject outOfFuelIndicator;

    static PartsUI partsUI;
    public static PartsUI instance
    {
        get
        {
            // Caches the first PartsUI found; if none exists, it logs and searches again on the
            // next access.
            if (partsUI == null)
            {
				partsUI = FindObjectOfType<PartsUI> ();
                if (partsUI == null)
                {
                    Debug.Log("You must have at least one parts ui in the scene.");
                }
            }
            return partsUI;
        }
    }

    public void Awake()
    {
    }

    public void Update()
    {
        if (Race.instance == null) {
			return;
		}
		
        var user = Race.instance.localPlayer;
        // Nothing updates until the local player exists and has left PlayerState.None.
        if (user != null && user.state != PlayerState.None)
        {
            outOfFuelIndicator.SetActive(user.OutOfFuel);
            UpdateMask();
            UpdateDamageText(user);
            UpdateTurnTimer(Arena.Instance.timeLeft);
            UpdateHealtBar(user.FuelAmount);
            Draw(user);
        }
    }

    public void Draw(UserController1 user)
    {
        int count = 0;
        for (int i = 0; i < uiParts.Length; i++)
        {
            // Slot i is paired with car part i and PartCurrentPower[i], so the car needs at least
            // as many parts as there are uiParts slots.
            var part = user.user.currentCar.parts[i];
            var match = uiParts[i].Draw(part, user.PartCurrentPower[i]);
            if (match)
            {
                count++;
            }
        }
    }

    public void SetMask(bool isActive)
    {
    }

    private void UpdateMask()
    {
        // Input is unmasked only while the arena is Ready and interactable.
        if (Arena.Instance.State == ArenaState.Ready && Arena.Instance.isInteractable)
        {
            mask.SetActive(false);
        }
        else
        {
            mask.SetActive(true);
        }
    }

    private void UpdateDamageText(UserController1 user)
    {
        // The whole parent panel is hidden at zero power; otherwise the value is rounded up, so
        // 2.1 shows as 3.
        if (user.power.Current <= 0)
        {
            damageText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            damageText.transform.parent.gameObject.SetActive(true);
            int amount = Mathf.CeilToInt(user.power.Current);
            damageText.text = amount.ToString();
        }
    }

    private void UpdateTurnTimer(float timeLeft)
    {
        // Eases the bar toward timeLeft, which is treated as a 0 to 1 fraction. At 60 fps the
        // factor is about 0.167, so a bar at 1 heading to 0.5 reads 0.917 after one frame.
        turnTimer.fillAmount = Mathf.Lerp(turnTimer.fillAmount, timeLeft, Time.deltaTime * 10);
    }
    
    private void UpdateHealtBar(float fuelLeft)
    {
        // Uses the same easing as the timer, with FuelAmount treated as a 0 to 1 fill fraction.
        healthBar.fillAmount = Mathf.Lerp(healthBar.fillAmount, fuelLeft, Time.deltaTime * 10);
    }
}
