/*
 * Unity component that stores one integer, PresentGiveType, for other code to read.
 */
using UnityEngine;

public class RoulettePresentData : MonoBehaviour
{
    private int presentGiveType;

    public int PresentGiveType
    {
        get
        {
            return presentGiveType;
        }

        set
        {
            presentGiveType = value;
        }
    }
}
