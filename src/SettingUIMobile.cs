/*
 * Settings screen for audio volume and three control flags. Volumes live as exposed mixer
 * parameters that the sliders and toggles write directly. Each enable reloads the sliders from
 * PlayerPrefs, and each disable copies the current mixer values back. The flags are shared bool
 * assets set by the toggles and passed to DataStore.SaveSetting on disable.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingUIMobile : MonoBehaviour
{
    public Slider musicSlider;
    public Slider sfxSlider;

    public Toggle fixJoyStickToggle;
    public Toggle autoFocusTogge;
    public Toggle dir8Toggle;

    public BoolValue fixJoyStickValue;
    public BoolValue handFocusValue;
    public BoolValue enable8dirValue;

    public AudioMixer mixer;

    void Start()
    {
        fixJoyStickToggle.isOn = fixJoyStickValue.prop.Value;
        // The toggle shows auto focus, the inverse of the stored hand-focus flag, and
        // OnAutoFocusToggle writes it back inverted.
        autoFocusTogge.isOn = !handFocusValue.prop.Value;
        dir8Toggle.isOn = enable8dirValue.prop.Value;
    }

    void OnEnable()
    {
        // Each slider defaults to 0 when nothing has been saved yet.
        musicSlider.value = PlayerPrefs.GetFloat("musicVol", 0);
        sfxSlider.value = PlayerPrefs.GetFloat("sfxVol", 0);
    }

    void OnDisable()
    {
        mixer.GetFloat("musicVol", out var musicVol);
        mixer.GetFloat("sfxVol", out var sfxVol);
        PlayerPrefs.SetFloat("musicVol", musicVol);
        PlayerPrefs.SetFloat("sfxVol", sfxVol);

        DataStore.Instance.SaveSetting(fixJoyStickValue.prop.Value, handFocusValue.prop.Value, enable8dirValue.prop.Value);

    }

    public void SetSfxVol(float volume)
    {
        mixer.SetFloat("sfxVol", volume);
    }

    public void SetMusicVol(float volume)
    {
        mixer.SetFloat("musicVol", volume);
    }

    public void OnMusicToggle(bool on)
    {
        if (on)
        {
            // On sets the parameter to 0 and off sets it to -80, replacing whatever the slider had
            // set.
            mixer.SetFloat("musicVol", 0);
        }
        else
        {
            mixer.SetFloat("musicVol", -80);
        }
    }

    public void OnSfxToggle(bool on)
    {
        if (on)
        {
            mixer.SetFloat("sfxVol", 0);
        }
        else
        {
            mixer.SetFloat("sfxVol", -80);
        }
    }

    public void OnFixJoyStickToggle(bool on)
    {
        fixJoyStickValue.prop.Value = on;
    }

    public void OnAutoFocusToggle(bool on)
    {
        handFocusValue.prop.Value = !on;
    }

    public void OnDir8Toggle(bool on)
    {
        enable8dirValue.prop.Value = on;
    }

}
