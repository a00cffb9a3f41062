/*
 * Holds per-skin settings for cost, starting length, rotation and track spacing. It also holds the
 * rules for which prefab each body segment uses and which segment indexes count as growth points.
 * Both rules match an index either directly or after subtracting initLength, and a looping skin
 * wraps its prefab lookup over specialBodies.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class Skin : MonoBehaviour {
    public bool enable = true;

    public int cost;
    public int level;

    public int initLength;

    public Material foodMaterial;

    public bool allRotation;
    public bool onlyHeadRotation;
    public bool onlyBodyRotation;
    public Vector3 angleDeviation;
    public Vector3 rotationSpeed = new Vector3(200, 0, 0);

    public float trackMinInterval = 0.12f;
    public float trackMaxInterval = 0.2f;

    public bool isLoop;

    public GameObject headPrefab;
    public GameObject bodyprefab;

    public SpecialBody[] specialBodies;
    public int[] increaseIndexs;

    public GameObject shopPrefab;

    public int[] increaseBodyIndexs {
        get {
            // A looping skin, or one with no increase indexes, yields {-1}, which IsIncreaseBodyIndex
            // matches to the last starting body (initLength - 1), so such a skin grows at its tail.
            if (increaseIndexs == null || increaseIndexs.Length == 0 || isLoop) {
                return new int[] { -1 };
            }
            return increaseIndexs;
        }
    }

    public GameObject GetBodyPrefab(int index) {
        if (isLoop) {
            // Looping wraps the index: with three special bodies, index 7 maps to 1.
            index %= specialBodies.Length;
        }
        foreach (var specialBody in specialBodies) {
            // A special index k matches segment k and also segment initLength + k. With initLength
            // 5, index 2 matches segments 2 and 7.
            if (index == specialBody.index || specialBody.index == index - initLength) {
                return specialBody.bodyPrefab;
            }
        }
        return bodyprefab;
    }

    public bool IsIncreaseBodyIndex(int index) {
        foreach (var increaseBodyIndex in increaseBodyIndexs) {
            if (index == increaseBodyIndex || increaseBodyIndex == index - initLength) {
                return true;
            }
        }
        return false;
    }

    public class SkinComparer : IComparer {
        private readonly IComparer _comparer = new Comparer(CultureInfo.CurrentCulture);

        public int Compare(object x, object y) {
            // Negating a comparison of y to x gives ascending order by name under the current
            // culture.
            return -_comparer.Compare(((Skin)y).name, ((Skin)x).name);
        }
    }

    [System.Serializable]
    public class SpecialBody {
        public int index;
        public GameObject bodyPrefab;
    }
}
