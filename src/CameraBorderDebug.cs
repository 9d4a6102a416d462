/*
 * Collects the CameraBorder markers under its object into border infos, hands them to the assigned
 * IsoInput, and then sets the day to 100.
 */
using System.Collections.Generic;
using Isometry;
using UnityEngine;

public class CameraBorderDebug : MonoBehaviour
{
	public IsoInput input;
    void Start()
    {
        input.setCameraBorders(readCameraBorder(this.gameObject));
        input.setDay(100);
    }

    public static List<SerCameraBorderInfo> readCameraBorder(GameObject parent)
    {
        List<SerCameraBorderInfo> result = new List<SerCameraBorderInfo>();
        // By default this includes the parent itself but skips inactive objects.
        CameraBorder[] borders = parent.GetComponentsInChildren<CameraBorder>();
        foreach (var b in borders)
        {
            var tr = b.gameObject.GetComponent<IsoTransform>();
            // Borders without an IsoTransform are skipped, because the position comes from that
            // component.
            if(tr != null)
            {
                SerCameraBorderInfo info = new SerCameraBorderInfo();
                info.type = b.BorderType;
                info.minDay = b.minDay;
                info.position = tr.Position;
                result.Add(info);
            }
        }
        return result;
    }
}
