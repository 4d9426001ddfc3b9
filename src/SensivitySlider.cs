/*
 * Binds a sensitivity slider to the saved archive value, shows it as a whole percentage, and
 * broadcasts each change through the event dispatcher.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SensivitySlider : MonoBehaviour {

    Slider _sliderSensivity;
    Text _textSensitivity;
    void Awake()
    {
        _sliderSensivity = GameUtility.FindDeepChild<Slider>(gameObject, "Slider");
        _textSensitivity = GameUtility.FindDeepChild<Text>(gameObject, "Text_SetValue");
        _sliderSensivity.onValueChanged.AddListener(OnSliderValueChanged);
    }

    void OnEnable() {
        _sliderSensivity.value = ArchiveData.GetInstance().GetSensivityValue();
    }

    void OnSliderValueChanged(float value) {
        // The broadcast value has a floor of 0.05, so 0.02 sends 0.05. The label and the archive
        // still get the raw value, so the label reads 2.
        float val = value < 0.05f ? 0.05f : value;
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<float>("ON_SENSITIVITY_VALUE_CHANGED_EVENT", val);
        _textSensitivity.text = (int)(value * 100) + string.Empty;
        ArchiveData.GetInstance().SetSensivityValue(value);
    }
    void Update()
    {

    }
}
