/*
 * Builds a credits list once. Populate clones header, label and major-label prototypes under this
 * object and then repositions its UITable. Each heading is preceded by a blank label as a spacer.
 * Every element gets a zero-padded numbered name, so the names sort in the order the elements were
 * added.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
	public UILabel Header;
	public UILabel Label;
	public UILabel LabelMajor;

	UITable Table;
	bool Populated;
	
	int ElementNumber = 1;
	
	// Use this for initialization
	void
   Awake ()
	{
		Table = GetComponent<UITable>();
	}

	/// <summary>
	/// Populated stops a second call from adding a duplicate set of entries.
	/// </summary>
	void Initialize()
	{
		if (!Populated)
		{
			Populate();	
		}
	}

	void Populate()
	{
		Populated = true;
		AddHeader("Director");
		AddLabelMajor("Alan Brooks");

		
		AddHeader("Designers");
		AddLabel("Alan Brooks, Owen Marsh, Carl Reed, Tom Hale,\nGary Tate");
		
		AddHeader("Developers");
		AddLabel("Alan Brooks,\nNeil \"Sparky\" Price,\nDana Ford, Luke Dale,\nTom Hale, Ray Cole");

		AddHeader("Art Director");
		AddLabelMajor("Jane Hart");

		AddHeader("Artists");
		AddLabel("Mia Lowe, Dean Wells,\nHugo \"Faun\" Nash,\nRose Bell, Kate Hill,\nNora Quinn");
		
		AddHeader("Technical Artist");
		AddLabel("Ivan Frost");
		
		AddHeader("Sound Design");
        AddLabel("Lena Park, Carl Reed,\nOmar Vance, Tina Rowe");

        AddHeader("Music");
        AddLabel("Joel Stark");

		AddHeader("Voice Artists");
		AddLabel("Vera Lane, Lena Park");

		AddHeader("Quality Manager");
		AddLabelMajor("Rita Moss");

		AddHeader("Quality Assurance");
		AddLabel("Fred Keane, Gina R. Holt,\nHank Pryor, Iris Boyd,\nVera Lane, Tina Rowe,\nJack van Dorn,\nLeon Fairfax, Mark Sutter");

		AddHeader("Research & Analysis");
		AddLabel("Vera Lane, Rita Moss");

		AddHeader("Web & Backend");
		AddLabel("Nina Cross, Olga Knight,\nRose Bell");

		AddHeader("Management & Support");
		AddLabel("Rick Dunn, Sara Lowell, Ted Oakes");

		AddHeader("Additional Testing");
        AddLabel("Uma Reyes, Vic Sloan,\nWalt Emery,\nYara Finch,\nZoe Barlow, JB Linden,\nAbel Norris, Bert Norris,\nCora van Dorn,\nEli Gardner, Felix Ashby, Glen Ashby,\nHugh Ashby, Igor Wynn, June Pike, Kurt Drake, Lars Mercer");

		Table.Reposition();
	}

	GameObject AddElement(string text, GameObject prefab)
	{
		GameObject element = Instantiate(prefab) as GameObject;
		UILabel label = element.GetComponent<UILabel>();
		
		// The scale is saved before reparenting and restored after it, so the clone keeps the
		// prefab's local scale under this transform.
		var v3 = element.transform.localScale;
		
		element.transform.parent = transform;
		label.text = text;
		
		element.transform.localPosition = new Vector3(0,0,0);
		element.transform.localRotation = Quaternion.identity;
		element.transform.localScale = v3;
		// For example, the first element is named 0001_Credits and the tenth 0010_Credits.
		// Four-digit padding keeps string order equal to insertion order up to 9999.
		element.name = ElementNumber.ToString("0000") + "_Credits" ;
		ElementNumber++;
		
		return element;
	}
			
	void AddHeader(string text)
	{
		// A blank spacer label goes before every header, including the first.
		AddElement(" ", Label.gameObject);
		AddElement(text, Header.gameObject);
	}
	
	void AddLabel(string text)
	{
		AddElement(text, Label.gameObject);
	}
	
	void AddLabelMajor(string text)
	{
		AddElement(text, LabelMajor.gameObject);
	}

}
