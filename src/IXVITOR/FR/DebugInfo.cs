using UnityEngine;
using UnityEngine.UI;

namespace IXVITOR.FR
{
    public class DebugInfo : MonoBehaviour
    {
        public Text TxtFps;
        public Text TxtPing;
        int _fps;
        int _fpsAccumulator;
        float _fpsNextPeriod = 0;

        // Use this for initialization
        void Start()
        {
            InvokeRepeating("Refresh", 0, 1);
        }

        void Refresh()
        {
            TxtFps.text = _fps.ToString();

            // The ping panel is shown only while connected.
            if (PhotonNetwork.connected)
            {
                TxtPing.transform.parent.gameObject.SetActive(true);
                TxtPing.text = PhotonNetwork.networkingPeer.RoundTripTime.ToString() + " MS";
            }
            else
            {
                TxtPing.transform.parent.gameObject.SetActive(false);
            }
        }
      
        void Update()
        {
            // measure average frames per second
            MeasureAvgFps();
        }

        private void MeasureAvgFps()
        {
            _fpsAccumulator++;
            if (Time.realtimeSinceStartup > _fpsNextPeriod)
            {
                // Frames are counted over 0.5 s and then doubled, e.g. 30 frames gives 60 FPS.
                _fps = (int)(_fpsAccumulator / .5f);
                _fpsAccumulator = 0;
                // The next period is moved on by a fixed step rather than from the current time.
                // After a long stall, several frames in a row each close a period, giving brief
                // readings of about 2 FPS until the period catches up with the current time.
                _fpsNextPeriod += .5f;
            }
        }
    }
}
