/*
 * Static helpers: a cached check for platform play services, number and time formatting, in-place
 * and copying shuffles, list reordering, a projection along a segment, UI pointer tests and child
 * destruction. The dictionary and stack shuffles draw from the shared System.Random, while the
 * list and array shuffles use UnityEngine.Random.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;

namespace Telralix
{

    public static class Utils
    {
        /// <summary>
        /// Shared by the dictionary and stack shuffles.
        /// </summary>
        public static System.Random rand = new System.Random();

        static bool isPlayServicesAvailable;
        /// <summary>
        /// Once set, the first result is returned for the rest of the run, so a later sign-in is
        /// not seen.
        /// </summary>
        static bool cached;
        /// <summary>
        /// Keeps its nonzero starting value when the Java call is skipped, which counts as
        /// unavailable.
        /// </summary>
        static int googlePlayValues = 16;

        public static bool IsPlayServicesAvailable()
        {
            if (cached)
            {
                return isPlayServicesAvailable;
            }

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    using (AndroidJavaClass googleApiAvailabilityClass = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability"))
                    {
                        AndroidJavaObject instance = googleApiAvailabilityClass.CallStatic<AndroidJavaObject>("getInstance");

                        using (AndroidJavaClass unityClass = new AndroidJavaClass("com.cynevik.firebase.CustomActivity"))
                        {
                            AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

                            if (instance != null && currentActivity != null)
                            {
                                // Only a result of 0 is treated as available below.
                                googlePlayValues = instance.Call<int>("isGooglePlayServicesAvailable", currentActivity);
                            }
                        }
                    }

                    isPlayServicesAvailable = googlePlayValues == 0;
                    break;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    // Desktop players count as available only if the local social user is already
                    // authenticated at the first call.
                    isPlayServicesAvailable = Social.localUser.authenticated;
                    break;
                default:
                    isPlayServicesAvailable = false;
                    break;
            }
            cached = true;
            return isPlayServicesAvailable;
        }

        public static string PrettyString(int number)
        {

            // The invariant format is read-only, so a clone is needed to change the separator;
            // 1234567 becomes "1 234 567" and -1500 becomes "-1 500".
            NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            nfi.NumberGroupSeparator = " ";               // Change NumberGroupSeparator
            return (number.ToString("#,0", nfi)); // Groups thousands
        }

        public static void print(object obj)
        {
            Debug.Log(obj);
        }

        public static void Break()
        {
            Debug.Break();
        }

        public static Dictionary<TKey, TValue> Shuffle<TKey, TValue>(this Dictionary<TKey, TValue> source)
        {
            // Builds a new dictionary with entries ordered by random keys, leaving the source
            // unchanged.
            return source.OrderBy(x => rand.Next()).ToDictionary(item => item.Key, item => item.Value);
        }

        public static void Move<T>(this List<T> list, int oldIndex, int newIndex)
        {
            // Equal or out-of-range indices return silently. Example: [A,B,C,D] moved from 0 to 2
            // shifts B and C left and gives [B,C,A,D].
            if (oldIndex == newIndex || 0 > oldIndex || oldIndex >= list.Count || 0 > newIndex || newIndex >= list.Count) return;
            int i = 0;
            T tmp = list[oldIndex];
            if (oldIndex < newIndex)
            {
                i = oldIndex;
                for (; i < newIndex; i++) list[i] = list[i + 1];
            }
            else
            {
                i = oldIndex;
                for (; i > newIndex; i--) list[i] = list[i - 1];
            }

            list[newIndex] = tmp;
        }

        public static float GetPercentageAlong(Vector3 a, Vector3 b, Vector3 c) //a and b are the node points, c is your agent
        {
            Vector3 ab = b - a;
            Vector3 ac = c - a;
            // Projection of c onto the line ab: 0 at a, 1 at b, and outside 0..1 beyond the ends.
            // With a=(0,0,0), b=(10,0,0) and c=(4,3,0) it gives 40/100 = 0.4; equal a and b divide
            // by zero.
            return Vector3.Dot(ac, ab) / ab.sqrMagnitude;
        }

        public static void Shuffle<T>(this Stack<T> stack)
        {
            // ToArray lists the top first; pushing the shuffled values back leaves the same stack
            // object in a new order.
            var values = stack.ToArray();
            stack.Clear();
            foreach (var value in values.OrderBy(x => rand.Next())) // the real shuffle is this line; the rest is just stuff to make a stack work
                stack.Push(value);
        }

        public static List<T> GetRandomElements<T>(this List<T> list, int elementsCount, int begin = 0, int end = int.MaxValue)
        {
            // Shuffles the caller's list in place. When more elements are asked for than exist,
            // that same list is returned; otherwise a new list of the first elementsCount items is
            // returned.
            ShuffleList(list, begin, end);

            if (elementsCount > list.Count)
                return list;

            List<T> newList = new List<T>(elementsCount);
            for (int i = 0; i < elementsCount; i++)
                newList.Add(list[i]);

            return newList;
        }

        public static void ShuffleArray<T>(this T[] arr, int begin = 0, int end = 16777215)
        {
            if (arr == null || arr.Length < 2)
                return;

            // An end past the last index is clamped to it. Each slot from begin to end swaps with
            // a random slot in that same range, and Range's exclusive maximum needs end + 1.
            if (begin >= arr.Length)
                return;

            if (end >= arr.Length)
                end = arr.Length - 1;

            for (int i = begin; i <= end; i++)
            {
                int indexNew = UnityEngine.Random.Range(begin, end + 1);
                T tmp = arr[i];
                arr[i] = arr[indexNew];
                arr[indexNew] = tmp;
            }
        }

        public static void ShuffleList<T>(this List<T> list, int begin = 0, int end = int.MaxValue)
        {
            if (list == null || list.Count < 2)
                return;

            if (begin >= list.Count)
                return;

            // Same swap loop as ShuffleArray; with the default end, the whole list from begin
            // onward is shuffled.
            if (end >= list.Count)
                end = list.Count - 1;

            for (int i = begin; i <= end; i++)
            {
                int indexNew = UnityEngine.Random.Range(begin, end + 1);
                T tmp = list[i];
                list[i] = list[indexNew];
                list[indexNew] = tmp;
            }
        }

        public static bool IsOverUI()
        {
            // Checks only the first touch; the mouse is not considered, and with no touches the
            // result is false.
            if (Input.touchCount > 0)
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    return true;
            }
            return false;
        }

        public static bool IsClickUI()
        {
            // True only on the frame the left button is pressed, or the first touch begins, while
            // over a UI object.
            if (Input.GetMouseButtonDown(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                    return true;
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                        return true;
                }
            }
            return false;
        }

        public static void ClearChildTransforms(Transform parent, bool immediatly = false)
        {
            // Children are copied to a list first so destroying them does not change the
            // collection being walked.
            var children = parent.Cast<Transform>().ToList();
            foreach (var child in children)
            {
                if (immediatly)
                {
                    GameObject.DestroyImmediate(child.gameObject);
                }
                else
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        public static string FormatTime(float time)
        {
            // 125.7 gives 2 minutes and 5 seconds, printed "2:05"; minutes are not padded.
            float minutes = Mathf.Floor(time / 60);
            float seconds = Mathf.Floor(time - minutes * 60);
            if (seconds < 10)
            {
                return minutes + ":0" + seconds;
            }
            else
            {
                return minutes + ":" + seconds;
            }
        }

        public static string FormatTime(float time, bool isShort)
        {
            float minutes = Mathf.Floor(time / 60);
            float seconds = Mathf.Floor(time - minutes * 60);
            if (isShort)
            {
                // 65.25 gives "01:05"; the long form below gives "01:05:250".
                return string.Format("{0:00}:{1:00}", minutes, seconds);
            }

            float milliseconds = time - Mathf.Floor(time);
            milliseconds *= 1000;
            milliseconds = Mathf.Floor(milliseconds);
            return string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);

        }

        public static bool IsNull<T>(this T obj)
        {
            // In an unconstrained generic, == compares references, so a destroyed Unity object is
            // not reported as null and non-nullable value types always give false.
            return obj == null;
        }
    }
}
