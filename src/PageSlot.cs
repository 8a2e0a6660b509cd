/*
 * Acts as a paging button for GuildManager's guild list. The Set* methods choose previous, next or
 * list mode, and a click runs the matching manager call.
 */
using UnityEngine;

public class PageSlot : MonoBehaviour {
    private const int PREV = -1;    
	private const int LIST = 0;
    private const int NEXT = +1;

	[HideInInspector]
	public GuildManager main;
	
	bool _isclick;
	int _type;
	
	public void SetListPage()
	{
		_type = LIST;
	}
	
	public void SetPrevPage()
	{
		_type = PREV;
	}
	
	public void SetNextPage()
	{
		_type = NEXT;
	}
	
	/// <summary>
	/// Clears the manager's selected guild slot before paging. _isclick blocks re-entry while the
	/// manager call runs and is reset afterwards.
	/// </summary>
	void OnSelected(GameObject go)
	{
		if (!_isclick)
		{
			_isclick = true;
			
			main.mCurrentGuildSlot = null;
	
			
			if (_type == PREV)
				{
				main.OnPrevPage ();
				}
				
				
			else if (_type == NEXT)
				{
				main.OnNextPage ();
				}
			
			else
				{
					main.OnListPage ();
				}
			
			_isclick = false;
		}
	}
}
