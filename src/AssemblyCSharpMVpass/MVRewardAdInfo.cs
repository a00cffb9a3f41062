/*
 * Reward name and amount, both strings, parsed from ad JSON by JsonUtility.
 */
using System;


namespace AssemblyCSharpMVpass
{
    [Serializable]
    public class MVRewardAdInfo
    {
        public string rewardName;
        public string rewardAmount;
    }

}
