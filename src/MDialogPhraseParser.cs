/*
 * Turns phrase text with inline markup into colored segments and renders it with only the first N
 * visible characters revealed. readPhrase puts in the player name and splits the text at color
 * markers into parts covering ranges of visible characters [min,max). It also records pauses at
 * '|' and whether each visible character is non-whitespace. Markup characters are not counted in
 * length. getFormattedPhrase wraps each part in NGUI or Unity color tags and marks where the
 * revealed text ends.
 */
using UnityEngine;
using System.Collections.Generic;


public class MDialogPhraseParser {
						/// <summary>
						/// min and max are counts of visible characters, and text holds no markup.
						/// </summary>
						private class PhrasePart {
							public int min;
							public int max;
							public string prefix = string.Empty;
							public string text = string.Empty;
							public string suffix = string.Empty;
							public PhrasePart(int m) { min = m; }
						}
	public enum Mode {
		NGUI,
		Unity
	}

	/// <summary>
	/// Indexed by the digit in a "*d*" marker; entry 0 is the default color.
	/// </summary>
	private	string[]		colors = {
						"884a05",
						"098200",
						"003d82",
						"820600",
						"590082",
						"000000",
						"000000",
						"000000",
						"000000",
						"000000",
						"000000"
					};
	private Mode			mode;
	private List<PhrasePart> parts = new List<PhrasePart>();
	/// <summary>
	/// The entry at index 0 is a leading false, so entry k describes the k-th visible character,
	/// counting from 1. For example, "a b" gives [false,true,false,true].
	/// </summary>
	private List<bool>		waitLetter = new List<bool>();
	private const string	NAME_PLACEHOLDER = "{name}";
	private int				length;
	/// <summary>
	/// Maps a visible-character count to the number of '|' markers at that point; for example,
	/// "ab||c" gives pauses[3] = 2.
	/// </summary>
	private Dictionary<int,int> pauses = new Dictionary<int, int>();

	public MDialogPhraseParser( SerDialogPhrase phrase, Mode mode = Mode.NGUI ) {
		this.mode = mode;
		readPhrase( phrase.getTranslatedText() );
	}
	public MDialogPhraseParser( MDialogPhrase phrase, Mode mode = Mode.NGUI ) {
		this.mode = mode;
		readPhrase( phrase.text );
	}

	private void addPause( int id ) {
		if( pauses.ContainsKey(id) )
			pauses[id] ++;
		else
			pauses[id] = 1;
	}

	/// <summary>
	/// Parts with empty text are dropped; max is set to the current visible count.
	/// </summary>
	private void closeGroup( PhrasePart g ) {
		if( g.text.Length > 0 ) {
			g.max = length;
			parts.Add( g );
		}
	}

	private string getColorOpening( int id ) {
		if( mode == Mode.Unity )
			return "<color=#" +  colors[id] + ">";
		return "[" + colors[id] + "]";
	}

	private string getColorClosing() {
		if( mode == Mode.Unity )
			return "</color>";
		return "[-]";
	}

	private void readPhrase( string phrase_text ) {
		length = 0;

		waitLetter = new List<bool>();
		waitLetter.Add( false );

		PhrasePart	g = new PhrasePart( length );
		g.prefix = getColorOpening( 0 );
		g.suffix = getColorClosing();

		string text = phrase_text;
		// With no current player the name is "PLAYER_NAME", and a player with a null dialogName
		// gets the translated "Friend".
		if( text.IndexOf(NAME_PLACEHOLDER) >= 0 ) {
			var	player = Api.Instance.currentPlayer;
			string	name = null;
			if( player != null )
				name = player.dialogName;
			else
				name = "PLAYER_NAME";
			if( name == null )
				name = Translation._( "Friend" );

			text = text.Replace( NAME_PLACEHOLDER, name );
		}

		for (int i = 0; i < text.Length; i++) {
			char character = text[i];
			// In NGUI mode '|' only records a pause and is dropped. In Unity mode the current part
			// is also split around a grey "(pause)" part that has zero visible length.
			if( character == '|' ) {
				addPause( length + 1 );
				if( mode == Mode.Unity ) {
					var new_group = new PhrasePart( length );
					new_group.prefix = g.prefix;
					new_group.suffix = g.suffix;
					closeGroup( g );

					var pause_group = new PhrasePart( length );
					pause_group.text = "(pause)";
					pause_group.prefix = "<color=grey>";
					pause_group.suffix = "</color>";
					closeGroup( pause_group );

					g = new_group;
				}
			}else if( character == '*' ) {
				if( i+1 < text.Length && text[i+1] == '*' ) {
					closeGroup( g );
					g = new PhrasePart( length );
					g.prefix = getColorOpening(0);
					g.suffix = getColorClosing();
					i++;
					continue;
				}
				if( i+2 < text.Length && text[i+2] == '*' ) {
					closeGroup( g );
					g = new PhrasePart( length );
					// GetNumericValue gives -1 for a non-digit, which falls back to color 0.
					int color_id = (int)char.GetNumericValue(text[i+1]);
					if( color_id > 9 || color_id < 0 )
						color_id = 0;
					g.prefix = getColorOpening(color_id);
					g.suffix = getColorClosing();
					i += 2;
					continue;
				}

				g.text += character;
				if( char.IsWhiteSpace(character) )
					waitLetter.Add( false );
				else
					waitLetter.Add( true );
				length ++;

			}else{
				g.text += character;
				if( char.IsWhiteSpace(character) )
					waitLetter.Add( false );
				else
					waitLetter.Add( true );
				length ++;
			}
		}

		closeGroup( g );
	}

	public int getLength() { return length; }

    public int getPause( int length ) {
		if( pauses.ContainsKey(length) )
			return pauses[length];
		return 0;
	}

	public int getWaitLetter( int length ) {
		if( length < waitLetter.Count )
			return waitLetter[length]?1:0;
		return 0;
	}

	/// <summary>
	/// Parts ending at or before visible_length are emitted whole with tags. The first part that
	/// crosses it is split into a tagged revealed head and an untagged tail, and later parts are
	/// appended without tags. For example, with parts "ab"[0,2) and "cd"[2,4) and visible_length 3,
	/// this gives tagged "ab", tagged "c", then "d".
	/// </summary>
	public string getFormattedPhrase( int visible_length ) {
		bool				started_postfix = false;
		string				s = string.Empty;
		foreach( PhrasePart part in parts ) {
			if( part.max <= visible_length ) {
				s += part.prefix + part.text + part.suffix;
			}else if( started_postfix ) {
				s += part.text;
			}else{
				s += part.prefix;
				s += part.text.Substring( 0, visible_length-part.min );
				s += part.suffix;
				started_postfix = true;
				// In NGUI mode the tail is preceded by an NGUI color tag whose alpha is zero.
				if( mode == Mode.NGUI )
					s += "[00000000]";
				s += part.text.Substring( visible_length - part.min );
			}
		}

		return s;
	}

	/// <summary>
	/// Every part's max is at most length, so all parts are emitted whole.
	/// </summary>
	public string getFullPhrase() {
		return getFormattedPhrase( getLength() );
	}
}
