using UnityEngine;

namespace IXVITOR.FR
{
    /// <summary>
    /// Carries the menu choices (name, mode, car) into the race scene.
    /// </summary>
    public class Session : MonoBehaviour
    {
        public string PlayerName;
        public bool Online;
        public string CarType;
        public Color CarColor;
        public static cardrive PlayerCarDrive;

        void Awake()
        {
            // Without this, the Session would be destroyed on scene load and the race scene would
            // fall back to the developer session.
            DontDestroyOnLoad(gameObject);
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
