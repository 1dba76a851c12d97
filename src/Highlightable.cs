using UnityEngine;

/// <summary>
/// Something a player can point at. Highlight has to be called again every physics step; the
/// highlight ends a moment after the calls stop. While highlighted, the highlightRenderers are
/// tinted.
/// </summary>
public class Highlightable : MonoBehaviour
{
	public bool aktiv = true;
	public bool everyoneCanHighlight = true;
	public int onlyHighlightableBy;
	public Renderer[] highlightRenderers;

	[Header("Readonly")]
	public bool isHighlighted;
	public int playerHighlighting;

	const float highlightDuration = 0.1f;
	float highlightTimer;
	Color[] originalColors;

	public void Highlight(int playerId)
	{
		if (!aktiv || !gameObject.activeInHierarchy || (!everyoneCanHighlight && playerId != onlyHighlightableBy))
			return;

		playerHighlighting = playerId;
		highlightTimer = highlightDuration;
		if (!isHighlighted)
		{
			isHighlighted = true;
			Tint(true);
		}
	}

	void FixedUpdate()
	{
		if (!isHighlighted)
			return;

		highlightTimer -= Time.deltaTime;
		if (highlightTimer < 0 || !aktiv)
			EndHighlight();
	}

	void EndHighlight()
	{
		isHighlighted = false;
		Tint(false);
	}

	/// <summary>
	/// The colours are stored when the highlight starts, because Breakable replaces the renderer
	/// array after adding this component.
	/// </summary>
	void Tint(bool yesno)
	{
		if (yesno)
			originalColors = new Color[highlightRenderers.Length];

		for (int i = 0; i < highlightRenderers.Length; i++)
		{
			Renderer r = highlightRenderers[i];
			if (r == null || r.material == null)
				continue;

			if (yesno)
			{
				originalColors[i] = r.material.color;
				r.material.color = Color.Lerp(originalColors[i], Color.yellow, 0.5f);
			}
			else
			{
				r.material.color = originalColors[i];
			}
		}
	}

	void OnDisable()
	{
		if (isHighlighted)
			EndHighlight();
	}
}
