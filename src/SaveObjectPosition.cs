/*
 * Saves and restores an object's world position and Euler rotation in PlayerPrefs. The keys are
 * its name plus an axis suffix. Start restores them if a save exists, and SaveAll writes and
 * flushes them.
 */
using UnityEngine;

public class SaveObjectPosition : MonoBehaviour
{
    private void Start()
    {
        // Only the X key is checked; the other five are assumed to exist because SaveAll writes
        // all six together. Two objects with the same name share keys and overwrite each other.
        if(PlayerPrefs.HasKey(name + "X"))
        {
            float x = PlayerPrefs.GetFloat(name + "X");
            float y = PlayerPrefs.GetFloat(name + "Y");
            float z = PlayerPrefs.GetFloat(name + "Z");

            transform.position = new Vector3(x, y, z);

            x = PlayerPrefs.GetFloat(name + "Xr");
            y = PlayerPrefs.GetFloat(name + "Yr");
            z = PlayerPrefs.GetFloat(name + "Zr");

            // Euler angles from eulerAngles fall in 0–360, so a saved -10 comes back as 350, which
            // gives the same rotation.
            transform.rotation = Quaternion.Euler(new Vector3(x, y, z));

        }
    }

    public void SaveAll()
    {

        PlayerPrefs.SetFloat(name + "X", transform.position.x);
        PlayerPrefs.SetFloat(name + "Y", transform.position.y);
        PlayerPrefs.SetFloat(name + "Z", transform.position.z);

        PlayerPrefs.SetFloat(name + "Xr", transform.rotation.eulerAngles.x);
        PlayerPrefs.SetFloat(name + "Yr", transform.rotation.eulerAngles.y);
        PlayerPrefs.SetFloat(name + "Zr", transform.rotation.eulerAngles.z);

        PlayerPrefs.Save();
    }
}
