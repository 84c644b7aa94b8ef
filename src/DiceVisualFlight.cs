/*
 * Flies a decorative die along an arc from a start point to an end point over flyDuration seconds,
 * spinning it as it goes, then hides it. The dice result is rolled separately and does not depend
 * on this flight.
 */
using System.Collections;
using UnityEngine;

public class DiceVisualFlight : MonoBehaviour
{
    public float flyDuration = 1.2f;
    public float arcHeight = 2f;

    public void Launch(Vector3 startPoint, Vector3 endPoint)
    {
        transform.position = startPoint; // Становится в наклонном слоте вылетки
        gameObject.SetActive(true);
        StartCoroutine(FlyRoutine(startPoint, endPoint));
    }

    private IEnumerator FlyRoutine(Vector3 start, Vector3 end)
    {
        float time = 0f;
        // A flyDuration of zero or less skips the loop, so the die is hidden at once.
        while (time < flyDuration)
        {
            time += Time.deltaTime;
            float progress = time / flyDuration;

            Vector3 pos = Vector3.Lerp(start, end, progress);
            // The sine is 0 at both ends and peaks halfway, so progress 0.5 lifts the die by the
            // full arcHeight of 2.
            pos.y += Mathf.Sin(progress * Mathf.PI) * arcHeight; // Дуга
            transform.position = pos;

            // Spins at 360, 720 and 540 degrees per second around X, Y and Z.
            transform.Rotate(new Vector3(360, 720, 540) * Time.deltaTime); // Вращение

            yield return null;
        }
        gameObject.SetActive(false); // Исчезает за столом
    }
}
