/*
 * Gives a GameObject quick access to its plain UI Text, TextMeshPro and localized text components;
 * each property calls GetComponent on every read, so results follow the components currently
 * attached.
 */
using UnityEngine;

public class TextConverterUtility : MonoBehaviour
{
	public bool HasTextMeshProComponent { get { return GetComponent<TMPro.TextMeshProUGUI>() != null; } }
	public bool HasTextComponent { get { return GetComponent<UnityEngine.UI.Text>() != null; } }

	public TMPro.TextMeshProUGUI TextMeshProComponent { get { return GetComponent<TMPro.TextMeshProUGUI>(); } }
	public Torrotec.Framework.LocalizedTextMeshPro TextMeshProLocalizedComponent { get { return GetComponent<Torrotec.Framework.LocalizedTextMeshPro>(); } }

	public UnityEngine.UI.Text TextComponent { get { return GetComponent<UnityEngine.UI.Text>(); } }
	public Torrotec.Framework.LocalizedText TextComponentLocalized { get { return GetComponent<Torrotec.Framework.LocalizedText>(); } }
}
