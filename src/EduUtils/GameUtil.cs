using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace EduUtils.GameUtil
{
    /// <summary>The base of every game script.</summary>
    public class MainGameScript : MonoBehaviour
    {
        /// <summary>-1 while the game runs, then what die was given: 1 won, 0 lost. The host reads it.</summary>
        public int result = -1;

        /// <summary>Ends the game: 1 won, 0 lost.</summary>
        public void die(int result)
        {
            this.result = result;
            Debug.Log("GAME RESULT " + result);
        }
    }

    /// <summary>The numbers min..max, each drawn or blocked at most once until Reset.</summary>
    public class RandomRule
    {
        private readonly int min, max;
        private readonly HashSet<int> blocked = new HashSet<int>();
        private int lastBlock = -1;

        public RandomRule(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        internal List<int> NumbersLeft() => Enumerable.Range(min, max - min + 1).Where(n => !blocked.Contains(n)).ToList();

        public bool hasNumbersLeft() => NumbersLeft().Count > 0;

        public void Reset()
        {
            blocked.Clear();
        }

        public void addBlock(int number)
        {
            blocked.Add(number);
            lastBlock = number;
        }

        /// <summary>The number last drawn or blocked.</summary>
        public int getLastBlock() => lastBlock;
    }

    /// <summary>Draws numbers without repeats: over an array's indices, or over min..max inclusive.</summary>
    public class Randomizer
    {
        public RandomRule randomRule;

        public Randomizer(Array items) : this(0, items.Length - 1)
        {
        }

        public Randomizer(int min, int max)
        {
            randomRule = new RandomRule(min, max);
        }

        /// <summary>A number not drawn since the last reset and not blocked; with none left it starts over.</summary>
        public int getRandom()
        {
            if (!randomRule.hasNumbersLeft()) randomRule.Reset();
            List<int> left = randomRule.NumbersLeft();
            int number = left[Random.Range(0, left.Count)];
            randomRule.addBlock(number);
            return number;
        }
    }

    /// <summary>Times a move at the pace of time seconds per distance units.</summary>
    public class TimeCalculator
    {
        private readonly float distance, time;

        public TimeCalculator(float distance, float time)
        {
            this.distance = distance;
            this.time = time;
        }

        public float calcTime(Vector3 from, Vector3 to) => Vector3.Distance(from, to) / distance * time;
    }

    public static class ArrayUtils
    {
        /// <summary>Shuffles array in place.</summary>
        public static void randomize<T>(ref T[] array)
        {
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (array[i], array[j]) = (array[j], array[i]);
            }
        }
    }
}
