using IXVITOR.FR;
using UnityEngine;

/// <summary>
/// The commands that CarInput gives: the in-game menu, the lap boards and the car's lights.
/// </summary>
public class CarCommand : MonoBehaviour
{
    private cardrive _cardrive;
    private GameManager _gameManager;
    private int _lastMenuFrame = -1;
    private static int _lastUiFrame = -1;

    void Awake()
    {
        _cardrive = GetComponent<cardrive>();
        _gameManager = FindObjectOfType<GameManager>();
    }

    void OnEnable()
    {
        EventManager.Instance.AddListener<ShowMenuEvent>(OnShowMenu);
    }

    void OnDisable()
    {
        EventManager.Instance.RemoveListener<ShowMenuEvent>(OnShowMenu);
    }

    /// <summary>
    /// The menu's own Escape may already have closed it in this frame; that press must not open
    /// it again.
    /// </summary>
    void OnShowMenu(ShowMenuEvent e)
    {
        _lastMenuFrame = Time.frameCount;
    }

    /// <summary>
    /// Opens the menu from Race and closes it from Menu; while any car of this client is on the
    /// return path (Reset, GridReset) it does nothing, as cardrive.OnShowMenu keeps only Race to
    /// restore and the menu reaches every car of this client.
    /// </summary>
    public void MenuToggle()
    {
        if (_lastMenuFrame == Time.frameCount)
        {
            return;
        }
        foreach (cardrive car in FindObjectsOfType<cardrive>())
        {
            if (car.photonView.isMine && (car.playerstate == PlayerStates.Reset || car.playerstate == PlayerStates.GridReset))
            {
                return;
            }
        }
        EventManager.Instance.Broadcast(new ShowMenuEvent(_cardrive.playerstate == PlayerStates.Race));
    }

    /// <summary>
    /// Both split-screen cars see the same key; one press flips the boards once.
    /// </summary>
    public void UiToggle()
    {
        if (_lastUiFrame == Time.frameCount)
        {
            return;
        }
        _lastUiFrame = Time.frameCount;
        _gameManager.showGui = !_gameManager.showGui;
    }

    public void LightsToggle()
    {
        _cardrive.CarLights(!_cardrive.LightsAreOn);
    }
}
