/*
 * Caches the car's cardrive and, on the client owning this view, publishes it as
 * Session.PlayerCarDrive.
 */
using RVP;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace IXVITOR.FR
{
    public class CarNetwork : Photon.MonoBehaviour
    {
        private cardrive _cardrive;

        void Awake()
        {
            _cardrive = GetComponent<cardrive>();
            if (photonView.isMine)
            {
                Session.PlayerCarDrive = _cardrive;
            }
        }
    }
}
