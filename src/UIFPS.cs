/*
 * On-screen frame-rate meter. Update accumulates a per-frame FPS sample. UpdateFPS, repeated every
 * m_Frequency seconds, averages those samples into the label, picks a color and records the
 * average in a history. OnGUI copies the label, the average of the history and the color to the
 * UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIFPS : UIComponent
{
	Text m_Text;
	Text m_SubText;
	Image m_Image;
	Color m_Color = Color.white;
	float m_Accum;
	int m_Frames;
	string m_SFPS = string.Empty;
	readonly List<double> m_FPSHistory = new List<double>();

	[SerializeField] public bool m_UpdateColor = true;
	[SerializeField] public bool m_AllowDrag = true;
	[SerializeField] public float m_Frequency = 0.5f;
	[SerializeField] public int m_NBDecimal = 1;


	public override void Init(CanvasTag canvas, bool active = true)
	{
		base.Init(canvas, active);
		Text[] texts = GetComponentsInChildren<Text>(true);
		// The first Text in child order is the current FPS and the second shows the history
		// average.
		m_Text = texts[0];
		m_SubText = texts[1];
		m_Image = GetComponentInChildren<Image>();	
		InvokeRepeating("UpdateFPS", 0.5f, m_Frequency);
	}

	
	public void Update()
	{
		// Each sample is timeScale divided by deltaTime, so at timeScale 1 and 0.02 s per frame it
		// adds 50.
		m_Accum += Time.timeScale / Time.deltaTime;
		m_Frames++;
	}


	public void OnGUI()
	{
		m_Text.text = m_SFPS;
		if(m_FPSHistory.Count > 0)
			m_SubText.text = String.Format("{0:0.0}", m_FPSHistory.Average());
		// Only the RGB channels change; the image keeps its own alpha.
		m_Image.color = new Color(m_Color.r, m_Color.g, m_Color.b, m_Image.color.a);	
	}

	private void UpdateFPS()
	{
		// With no frames counted this is 0/0, a NaN, which fails the fps > 0 check below and stays
		// out of the history.
		float fps = m_Accum / m_Frames;
		m_SFPS = fps.ToString("f" + Mathf.Clamp(m_NBDecimal, 0, 10));

		if(m_UpdateColor)
			m_Color = (fps >= 25) ? Color.green : ((fps > 10) ? Color.yellow : Color.red);
	
		m_Accum = 0;
		m_Frames = 0;
		if(fps > 0)
			m_FPSHistory.Add(fps);
	}



}
