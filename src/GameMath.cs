/*
 * Wraps Unity's integer Random.Range, whose max is exclusive; RandomAbs negates when Range(1, 3)
 * yields 2, about half the time.
 */
using UnityEngine;

public class GameMath : MonoBehaviour
{
    public static int Range(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static int RandomAbs(int number)
    {
        if (Range(1, 3) != 1)
        {
            return (number * -1);
        }

        return number;
    }

    public static int RandomAbsRange(int min, int max)
    {
        return RandomAbs(Range(min, max));
    }
}
