/*
 * Keeps a square window of grid cells around the camera filled with pooled cloud objects, one
 * cloud per occupied cell. Awake sizes a fixed array of Quadrant records from the camera's view.
 * CreateClouds fills every record once, starting from the camera's cell, and then starts a
 * coroutine. Every updateInterval seconds that coroutine frees records whose cell has left the
 * window and fills window cells that no occupied record covers. An occupied record holds its
 * active cloud until ClearQuadrant deactivates it and marks the record free again.
 */
using UnityEngine;
using System.Collections;

public class CloudsManager : MonoBehaviour
{
    public static CloudsManager instance;

    public Camera gameCamera;
    public ObjectPool[] cloudPools;

    public float updateInterval = 0.5f;
    public float quadrantSize = 80f;
    public float spread = 0.2f;
    public float cloudsRotation = 30f;
    private Quadrant[] quadrants;
    private int additionalQuadrants = 1;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Worked sizing: orthographicSize 5 and aspect 1.5 give height 10 and width 15, so
        // diagonalSize is 15·0.8 = 12 and additionalQuadrants is ceil(12·3/80/2) = ceil(0.225) =
        // 1.
        float height = 2 * gameCamera.orthographicSize;
        float width = height * gameCamera.aspect;
        float diagonalSize = Mathf.Max(width, height) * 0.8f;
        additionalQuadrants = Mathf.CeilToInt(diagonalSize * 3 / quadrantSize / 2);

        // The array holds (2·(a+1))² records while the window needs only (2a+1)² cells (16 against
        // 9 when a is 1), so there are always spare free records for ObtainFreeQuadrant during
        // updates.
        int size = (int)Mathf.Pow((additionalQuadrants+1) * 2, 2);
        quadrants = new Quadrant[size];
        for (int i = 0; i < quadrants.Length; i++)
        {
            quadrants[i] = new Quadrant();
        }

    }

    void Start()
    {
        CreateClouds();
    }

    public void CreateClouds()
    {
        // Rounds the camera position to a cell index, e.g. x 100 with quadrantSize 80 gives 1.25,
        // which rounds to cell 1.
        int cameraX = Mathf.RoundToInt(gameCamera.transform.position.x / quadrantSize);
        int cameraY = Mathf.RoundToInt(gameCamera.transform.position.y / quadrantSize);
          
        int x = cameraX - additionalQuadrants;
        int y = cameraY - additionalQuadrants;

        // Fills records row by row, three cells wide when a is 1, so the 16 records spill past the
        // window's top row; the first UpdateClouds pass clears the records that land outside the
        // window.
        foreach (Quadrant quadrant in quadrants)
        {
            PopulateQuadrant(quadrant, x, y);
            x++;
            if (x > cameraX + additionalQuadrants)
            {
                x = cameraX - additionalQuadrants;
                y++;
            }
        }

        // Started by name, so it runs until the component stops its coroutines.
        StartCoroutine("UpdateClouds");
    }

    public void RemoveClouds()
    {
    }

    IEnumerator UpdateClouds()
    {
        while(true)
        {
            int cameraX = Mathf.RoundToInt(gameCamera.transform.position.x / quadrantSize);
            int cameraY = Mathf.RoundToInt(gameCamera.transform.position.y / quadrantSize);

            foreach (Quadrant quadrant in quadrants)
            {
                // Records that are already free also pass this test and go through ClearQuadrant
                // again, which does nothing harmful because their cloud is null.
                if(quadrant.x < cameraX - additionalQuadrants || 
                    quadrant.x > cameraX + additionalQuadrants ||
                    quadrant.y < cameraY - additionalQuadrants ||
                    quadrant.y > cameraY + additionalQuadrants)
                {
                    //sacar
                    ClearQuadrant(quadrant);
                }
            }
            for (int x = cameraX - additionalQuadrants; x < cameraX + additionalQuadrants + 1; x++)
            {
                for (int y = cameraY - additionalQuadrants; y < cameraY + additionalQuadrants + 1; y++)
                {
                    bool quadrantPresent = false;
                    foreach (Quadrant quadrant in quadrants)
                    {
                        // The free check matters because cleared records keep their old x and y.
                        if (!quadrant.free && quadrant.x == x && quadrant.y == y)
                        {
                            quadrantPresent = true;
                            break;
                        }
                    }
                    if(!quadrantPresent)
                    {
                        //meter
                        PopulateQuadrant(ObtainFreeQuadrant(), x, y);
                    }
                }
            }
            yield return new WaitForSeconds(updateInterval);
        }
    }

    Quadrant ObtainFreeQuadrant()
    {
        foreach(Quadrant quadrant in quadrants)
        {
            if (quadrant.free == true)
            {
                return quadrant;
            }
        }
        return null;// Este caso no deberia suceder 
    }

    void ClearQuadrant(Quadrant quadrant)
    {
        if (quadrant.cloud != null)
        {
            quadrant.cloud.SetActive(false);
            quadrant.cloud = null;
        }
        quadrant.free = true;
    }
    
    void PopulateQuadrant(Quadrant quadrant, int x, int y)
    {
        quadrant.free = false;
        quadrant.x = x;
        quadrant.y = y;
        // The fraction becomes world units: 0.2·80 gives up to ±16 units of jitter around the cell
        // centre.
        float spread = this.spread * quadrantSize;
        ObjectPool pool = cloudPools[Random.Range(0, cloudPools.Length)];
        GameObject cloud = pool.Obtain();
        cloud.transform.position = new Vector3(
            x * quadrantSize + Random.Range(-spread, spread),
            y * quadrantSize + Random.Range(-spread, spread),
            cloud.transform.position.z);
        // About half of the clouds are turned an extra 180° on top of the base rotation.
        cloud.transform.eulerAngles = new Vector3(0, 0, cloudsRotation + (Random.Range(0f,1f)<0.5f?0:180f));
        cloud.SetActive(true);
        quadrant.cloud = cloud;
    }

    class Quadrant
    {
        public GameObject cloud;
        public int x;
        public int y;
        public Vector2 position;
        /// <summary>
        /// A record starts out free, and PopulateQuadrant is the only place that sets it to
        /// occupied.
        /// </summary>
        public bool free=true;
    }
}
