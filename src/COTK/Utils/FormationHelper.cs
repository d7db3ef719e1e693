/*
 * Splits a flat formation index into a pair by dividing by three.
 */
using model;
using DrasaNia.Framework;


namespace COTK.utils
{
	public static class FormationHelper
	{

        /// <summary>
        /// Index 7 gives [2, 1]; a negative index gives a negative remainder because C# truncates
        /// toward zero.
        /// </summary>
        public static int[] GetFormationPos(int formationIndex) {
            // 解析组合
            int[] ret = new int[2];
            ret[0] = formationIndex / 3;
            ret[1] = formationIndex % 3;
            return ret;
        }
				
	}
}
