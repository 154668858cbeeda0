/*
 * Builds a random string of the requested length from the characters of the two group constants;
 * the shared Random field is created on the first call and reused afterwards.
 */
using System;

namespace MerPro
{
    public static partial class MercariApi
    {
        // 指定桁数の英数字のランダム文字列
        private static string randomString(int count)
        {
            if (random == null)
            {
                random = new Random();
            }

            string groups = STR_GROUP_NUMBER + STR_GROUP_ALPHABET_LARGE;
            char[] cc = new char[count];

            for (int i = 0; i < count; i++)
            {
                // The upper bound of Next is exclusive, so idx always indexes inside groups.
                int idx = random.Next(0, groups.Length);
                cc[i] = groups[idx];
            }

            return new String(cc);

        }
    }
}
