/*
 * Turns Unity's per-frame Input polling into key down/up events, plus a back-press event when
 * Escape is released. Start caches every KeyCode value. Update then asks GetKeyCode for at most
 * one newly held key and one released key per frame. Held keys are tracked in m_PressedKeys so
 * that a key held down reports DOWN only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KeyboardManager : Singleton<KeyboardManager> {

  public delegate void OnKeyListener(KeyCode key, KeyEvent e);

  public event OnKeyListener OnKeyEvent;

  public delegate void OnBackPressListener();

  public event OnBackPressListener OnBackPressedEvent;

  private KeyCode[] m_KeyCodes;

  private KeyCode m_KeyDown;
  private KeyCode m_KeyUp;

  private List<KeyCode> m_PressedKeys = new List<KeyCode>();

  private void Start() {
    m_KeyCodes = Enum.GetValues(typeof(KeyCode)) as KeyCode[];
  }

  private void Update() {
    // Checking the list as well lets Update run one more frame after all keys are let go, so that
    // frame's GetKeyUp release is still reported.
    if (Input.anyKey || m_PressedKeys.Count > 0) {
      m_KeyDown = GetKeyCode(KeyEvent.DOWN);
      m_KeyUp = GetKeyCode(KeyEvent.UP);
      // With no subscribers, m_PressedKeys is not updated at all.
      if (OnKeyEvent != null || OnBackPressedEvent != null) {
        if (m_KeyDown != KeyCode.None && !m_PressedKeys.Contains(m_KeyDown)) {
          m_PressedKeys.Add(m_KeyDown);
          if (OnKeyEvent != null) {
            OnKeyEvent(m_KeyDown, KeyEvent.DOWN);
          }
        }

        if (m_KeyUp != KeyCode.None && m_PressedKeys.Contains(m_KeyUp)) {
          m_PressedKeys.Remove(m_KeyUp);
          if (OnKeyEvent != null) {
            OnKeyEvent(m_KeyUp, KeyEvent.UP);
          }
          if (m_KeyUp == KeyCode.Escape) {
            if (OnBackPressedEvent != null) {
              OnBackPressedEvent();
            }
          }
        }
      }
      // Once nothing is held, leftover entries are dropped, so a missed release cannot block the
      // next DOWN for that key.
      if (!Input.anyKey) {
        m_PressedKeys.Clear();
      }
    }
  }

  private KeyCode GetKeyCode(KeyEvent e) {
    int length = m_KeyCodes.Length;
    for (int i = 0; i < length; i++) {
      // DOWN skips keys already in the list, so if two keys go down together, the second is
      // reported on the next frame.
      if ((e == KeyEvent.DOWN) && Input.GetKey(m_KeyCodes[i]) && !m_PressedKeys.Contains(m_KeyCodes[i])
      || (e == KeyEvent.UP) && Input.GetKeyUp(m_KeyCodes[i])) {
        return m_KeyCodes[i];
      }
    }

    return KeyCode.None;
  }

}
