/*
 * Builds option and button UI by hand and checks how it reacts to clicks and selection. Each test
 * resets EngineLoop first. The slider test wires an OptionSliderController's private fields by
 * reflection, sets it up at 10 of 10, then presses its arrow buttons. The selection test needs an
 * EventSystem for Select to take effect, and destroys it at the end.
 */
using System.Collections.Generic;
using System.Reflection;
using CALBETEC.Option.Element;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    /// <summary>
    /// Creates a child with worldPositionStays false, so it takes the parent's space.
    /// </summary>
    static T Add<T>(GameObject parent) where T : Component
    {
        var go = new GameObject();
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Only finds non-public instance fields declared on the runtime type, not private fields
    /// inherited from a base class.
    /// </summary>
    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    /// <summary>
    /// OnPointerClick goes through Button's own checks, so an inactive or non-interactable button
    /// does nothing.
    /// </summary>
    static void Click(Button b) => b.OnPointerClick(new PointerEventData(EventSystem.current));

    [Fact]
    public void OptionSliderButtonsStepTheValueWithinRangeAndReport()
    {
        EngineLoop.Reset();
        var row = new GameObject();
        row.AddComponent<Animator>();
        var ctl = row.AddComponent<OptionSliderController>();
        var slider = Add<Slider>(row);
        var text = Add<TextMeshProUGUI>(row);
        var left = Add<Button>(row);
        var right = Add<Button>(row);
        Set(ctl, "_slider", slider);
        Set(ctl, "_sliderValueText", text);
        Set(ctl, "_leftButton", left);
        Set(ctl, "_rightButton", right);
        // _animator is private to the base class, so it is looked up on
        // OptionElementControllerBase rather than through Set.
        typeof(OptionElementControllerBase).GetField("_animator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ctl, row.GetComponent<Animator>());

        slider.maxValue = 10;         // as the prefab's slider is set up
        var got = new List<float>();
        ctl.Setup(new OptionSliderController.SetupData { initValue = 10, maxValue = 10, onValueChange = got.Add });
        // One frame runs after Setup, before any click.
        EngineLoop.Step();

        Click(right);                 // at the top: clamped, still reported once
        Assert.Equal(10f, slider.value);
        Assert.Equal(new[] { 10f }, got);

        got.Clear();
        Click(left);                  // a real change: reported by the slider, then again by the row
        Assert.Equal(9f, slider.value);
        Assert.Equal(new[] { 9f, 9f }, got);
        Assert.Equal("9", text.text);

        right.interactable = false;   // a disabled button does nothing
        Click(right);
        Assert.Equal(9f, slider.value);
    }

    [Fact]
    public void SelectingAButtonRunsItsCustomButtonListenerUnlessSwitchedOff()
    {
        EngineLoop.Reset();
        // Without an EventSystem, Select would not set a current selection.
        var es = new GameObject().AddComponent<EventSystem>();
        var go = new GameObject();
        var button = go.AddComponent<Button>();
        var custom = go.AddComponent<CustomButton>();
        int calls = 0;
        // Replaces any listeners with one that counts the calls.
        custom.RemoveAllAndAddListenerOnSelect(() => calls++);

        button.Select();
        Assert.Same(go, es.currentSelectedGameObject);
        Assert.Equal(1, calls);

        // Selection is cleared first, because selecting the object that is already selected raises
        // no new select, and the check below would pass whatever the switch did.
        es.SetSelectedGameObject(null);
        custom.EnableIndividualOnSelect(false);
        button.Select();
        Assert.Equal(1, calls);
        // The EventSystem is destroyed at once so it is not left as EventSystem.current for other
        // tests.
        Object.DestroyImmediate(es.gameObject);
    }
}
