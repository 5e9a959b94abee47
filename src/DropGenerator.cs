/*
 * Spawns copies of randomly chosen prefabs each time the component is enabled. They land inside
 * the box spanned by two bound transforms, with X and Z snapped to a grid of gridStep units. The
 * requested dropCount is first capped by MaxDropCount, which estimates how many grid cells fit in
 * the X–Z area between the bounds. RoundTransform does the snapping both when spawning and for the
 * editor gizmos, which mark the grid points with blue spheres.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DropGenerator : MonoBehaviour
{
    [SerializeField] private Transform leftBound;
    [SerializeField] private Transform rightBound;
    [SerializeField] private List<GameObject> listOfDrop;

    [SerializeField] private int dropCount;
    [SerializeField] private int maxDropCount;

    [SerializeField] private float size = 1f;


    /// <summary>
    /// Used both as the snap size in RoundTransform and as the cell size in MaxDropCount; the Range
    /// attribute limits Inspector input to 1–100.
    /// </summary>
    [Range(1, 100)][SerializeField] private int gridStep = 5;   //grid step

    void OnEnable()
    {

        // The cap is written back into dropCount, so the reduced value stays for later enables.
        maxDropCount = MaxDropCount();
        if (dropCount > maxDropCount)
        {
            dropCount = maxDropCount;
        }

        for (int i = 0; i < dropCount; ++i)
        {
            float left_bound_x = leftBound.transform.position.x;
            float right_bound_x = rightBound.transform.position.x;
            float left_bound_z = leftBound.transform.position.z;
            float right_bound_z = rightBound.transform.position.z;
            float left_bound_y = leftBound.transform.position.y;
            float right_bound_y = rightBound.transform.position.y;
            var randomPosition = new Vector3(UnityEngine.Random.Range(left_bound_x, right_bound_x),
                UnityEngine.Random.Range(left_bound_y, right_bound_y),
                UnityEngine.Random.Range(left_bound_z, right_bound_z));


            // Snaps X and Z to the grid whose cells MaxDropCount counts; Y is kept.
            var positionRound = RoundTransform(randomPosition, gridStep);
            // The integer overload of Random.Range excludes its upper end, so the index stays
            // within the list; a null entry makes this iteration spawn nothing, so fewer than
            // dropCount drops can appear.
            int randomDrop = UnityEngine.Random.Range(0, listOfDrop.Count);
            var currentDrop = listOfDrop[randomDrop];

            if (currentDrop != null)
            {
                var newDrop = Instantiate(currentDrop);
                // Activating the copy lets an inactive template stored in the list still appear.
                newDrop.SetActive(true);
                newDrop.transform.position = positionRound;
            }

        }
    }

    public Vector3 RoundTransform(Vector3 v, float snapValue)
    {
        // Example with snapValue 5: x 7.4 gives 7.4/5 = 1.48, rounded to 1, so 5; Mathf.Round
        // sends halves to the even integer, so x 12.5 gives 2.5, then 2, then 10.
        return new Vector3(snapValue * Mathf.Round(v.x / snapValue),
        v.y,
        snapValue * Mathf.Round(v.z / snapValue));
    }

    private int MaxDropCount()
    {
        if (gridStep == 0)
        {
            return 0;
        }

        // Example: bounds 22 apart in X and 12 in Z with gridStep 5 give 4.4 × 2.4 = 10.56,
        // truncated to 10.
        float countX = Math.Abs(rightBound.position.x - leftBound.position.x) / gridStep;
        float countZ = Math.Abs(rightBound.position.z - leftBound.position.z) / gridStep;
        return (int) (countX * countZ);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;

        if (leftBound != null && rightBound != null)
        {
            maxDropCount = MaxDropCount();
            Gizmos.color = Color.blue;
            float x = 0f;
                // Offsets walk from rightBound toward leftBound in gridStep steps, so spheres are
                // drawn only while rightBound's X and Z are below leftBound's; every sphere takes
                // rightBound's Y.
                while (x + rightBound.position.x < leftBound.position.x)
                {
                    float z = 0f;
                    while (z + rightBound.position.z < leftBound.position.z)
                    {
                        Vector3 pos = RoundTransform(
                                new Vector3(Mathf.Clamp(rightBound.position.x + x, rightBound.position.x, leftBound.position.x), rightBound.position.y, Mathf.Clamp(rightBound.position.z + z, rightBound.position.z, leftBound.position.z)), gridStep
                                );
                        Gizmos.DrawSphere(pos, 0.5f);
                        z += gridStep;
                    }

                    x += gridStep;
                }
        }

    }

}
