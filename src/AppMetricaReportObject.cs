/*
 * Holds one public string field, set in the inspector.
 */
using UnityEngine;

public class AppMetricaReportObject : MonoBehaviour
{
    public string reportString;
}
