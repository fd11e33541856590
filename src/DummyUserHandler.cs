/*
 * Computes one width value at start and prints it.
 */
using UnityEngine;

public class DummyUserHandler : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        float finalRemainingWidth;
        float totWidth = 32f;
        float usedWidth = 0f;
        int _charCount = 1;
        int max = 400;
        // In C#, / binds tighter than the integer XOR ^, so 222 / max is 0 and the divisor is 10 ^
        // 0 = 10. The printed value is 24 * (1 - 0.1) = 21.6.
        finalRemainingWidth = 24f * (-(1f / (10 ^ 222 / max)) + 1f);
        print(finalRemainingWidth);

    }
}
