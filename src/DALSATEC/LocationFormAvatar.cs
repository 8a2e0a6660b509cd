/*
 * Drag-and-drop handle for a unit avatar sitting on a LocationForm during battle placement. A
 * press with a form set starts a drag, flagged here and in the shared GameInfo user info. While
 * dragging, Update moves a follow avatar to the mouse and raycasts from the placement camera; over
 * a form or avatar in the same, currently active group it shows a translucent preview there, plus
 * a swap preview at this avatar's spot when the target is occupied. Release clears the previews
 * and raycasts again to move, swap, or hand the drop back to its own form, and most of these paths
 * end with the location manager's RefreshCount.
 */
using UnityEngine;

namespace DALSATEC
{
	public class LocationFormAvatar : MonoBehaviour, ISelectable
	{
		/// <summary>
		/// Placement owner that supplies the camera, the parent objects for the dragged and preview
		/// avatars, and the location manager.
		/// </summary>
		public BattlePlacement	_main;

		private PlacementSlot	_slotdata;
		private HeroInfo		_herodata;
		private LocationForm	_formdata;

		/// <summary>
		/// Update only runs the drag logic while this is true; OnPress sets it on press and clears
		/// it on release.
		/// </summary>
		public bool				_isdraged = false;

		/// <summary>
		/// Avatar that follows the cursor, created once per drag under the owner's moveAvatar.
		/// </summary>
		private AvatarBone		_avatar;
		/// <summary>
		/// Translucent preview of this unit shown at the hovered target.
		/// </summary>
		private AvatarBone		_avatarAlpha;
		/// <summary>
		/// Translucent preview of the hovered target's occupant, shown at this avatar's position to
		/// preview a swap.
		/// </summary>
		private AvatarBone		_avatarAlpha_2;
		public UnityEngine.GameObject avatarHolder;

		/// <summary>
		/// Form currently hovered during the drag; its own avatar is hidden while the preview
		/// covers it and shown again when the pointer leaves or the drag ends.
		/// </summary>
		private UnityEngine.GameObject locationFormObj;
		
		/// <summary>
		/// Hit buffer shared by the raycasts in Update and OnPress.
		/// </summary>
		RaycastHit hit;

		private bool _selected = false;

		private bool _ismounted = false;

		public int i;
		public int j;
		
		[HideInInspector]
		public int groupIndex;

		/// <summary>
		/// Builds a detached instance carrying the owner, slot, hero, form and holder fields, with
		/// the drag, selection and mounted flags cleared and no hovered form; swaps pass these
		/// copies to SetAvatar instead of the live components.
		/// </summary>
		public LocationFormAvatar Copy()
		{
			LocationFormAvatar _temp = new LocationFormAvatar();
			_temp._main = _main;
			_temp._slotdata = _slotdata;
			_temp._herodata = _herodata;
			_temp._formdata = _formdata;
			_temp._isdraged = false;
			_temp.avatarHolder = avatarHolder;
			_temp.locationFormObj = null;
			_temp._selected = false;
			_temp._ismounted = false;
			return _temp;
		}

		public HeroInfo herodata
		{
			get
			{
				return _herodata;
			}
		}
		public PlacementSlot slotdata
		{
			get
			{
				return _slotdata;
			}
		}
		public LocationForm formdata
		{
			get
			{
				return _formdata;
			}
		}

		// Use this for initialization
		public void Start ()
		{
			// The collider stays off until SetData, so Physics raycasts pass through an avatar
			// that has no data yet.
			gameObject.collider.enabled = false;
		}

		public void SetData (PlacementSlot _data, LocationForm _form, HeroInfo _hero)
		{
			_slotdata = _data;
			_formdata = _form;
			_herodata = _hero;
			gameObject.collider.enabled = true;
		}

		public void SetCollider (bool _set)
		{
			gameObject.collider.enabled = _set;
		}

		/// <summary>
		/// Of the ISelectable members here, only OnPress and GetSelType carry behaviour; OnClick
		/// just reports true and the rest are empty.
		/// </summary>
		public bool OnClick()
		{
			return true;
		}

		public void UnSelected()
		{
		}

		public void OnClicked2Target()
		{
		}

		public void OnDoubleClick()
		{
		}

		public void RollBack()
		{
		}

		public void OnPress(bool _state)
		{
			if (_state)
			{
				// Without a form there is nothing to drag, so the press is ignored and the drag
				// flag stays false.
				if(_formdata == null)
					return;

				_isdraged = true;
				
				GameInfo.Instance.mUserInfo.isdrag = true;

				_selected = true;
				
				_main.locManager.RefreshCount();
			}
			else
			{
				if (_isdraged == true) {
					_isdraged = false;
					
					// Removes the follow and preview avatars and brings the own form back to full
					// alpha before the drop is resolved.
					AvatarInit();
					_formdata.SetAlpha(1);
					
					_selected = false;
					GameInfo.Instance.mUserInfo.isdrag = false;
					
					// Restores the hovered form's hidden avatar and forgets it, so the drop logic
					// below starts from a clean hover state.
					if(locationFormObj != null)
						SetLocActiveAvatar(locationFormObj,true);
					locationFormObj = null;

					Ray ray = _main._myCamera.ScreenPointToRay(Input.mousePosition);

					if (Physics.Raycast(ray, out hit))
					{
						// Dropping onto itself returns here, leaving the slot state untouched and
						// skipping RefreshCount.
						if(hit.transform.gameObject == this.gameObject)
							return;

						if(hit.transform.gameObject.tag == "block")//if hit object == LocationForm..
						{
							_ismounted = true;
							_selected = true;
							if(locationFormObj != null)
								SetLocActiveAvatar(locationFormObj,true);
							LocationForm _target = hit.transform.gameObject.GetComponent<LocationForm>();
							
							if(_target == null)
								return;
							
							// The target must match both this form's group and the manager's
							// current group; for example target 2, own 2, current 3 is rejected
							// and handled like a drop outside.
							if(_target.groupIndex != _formdata.groupIndex || _target.groupIndex != _main.locManager.currentGorupIndex)
							{
								_ismounted = false;
								// The own form is handed the click and the slot is marked
								// unmounted only when that form holds no hero.
								if(formdata.hero == null)
								{
									_formdata.OnClicked2Target();
									_slotdata.ismounted = _ismounted;
									_slotdata.RefreshBg(_selected, _ismounted);
								}

								_main.locManager.RefreshCount();
								return;
							}
							
							// An occupied target means a swap; an empty one means a plain move.
							if(_target.IsHaveAvatar())
							{
								LocationFormAvatar _tempparent = Copy();
								LocationForm _tempparentform = _tempparent.formdata;
								// The occupant is looked up among the children of the hit form.
								LocationFormAvatar _tempchild = hit.transform.gameObject.GetComponentInChildren<DALSATEC.LocationFormAvatar>();
								
								if(_tempchild != null)
								{
									LocationFormAvatar _tempchildchange = _tempchild.Copy();
									LocationForm _tempchildformchange = _tempchildchange.formdata;
									
									// The own form receives a copy of the occupant, and the
									// occupant's form, taken from that copy, receives a copy of
									// this avatar; both calls pass 1.
									formdata.SetAvatar(true, 1, _tempchildchange);
									_tempchildformchange.SetAvatar(true, 1, _tempparent);
									
									if(_slotdata != null)
									{
										_slotdata.RefreshBg(_selected, _ismounted);
										_slotdata.ismounted = _ismounted;
									}
								}
							}
							else{
								// An empty target receives this live component with 0, and the own
								// form is then handed OnClicked2Target.
								_target.SetAvatar(true, 0, this);
								_formdata.OnClicked2Target();
								
								if(_slotdata != null)
								{
									_slotdata.RefreshBg(_selected, _ismounted);
									_slotdata.ismounted = _ismounted;
								}
							}
							_main.locManager.RefreshCount();
							
							return;
						}
						else if(hit.transform.gameObject.tag == "avatar")//if hit object == LocationFormAvatar..
						{
							_ismounted = true;
							_selected = true;
							if(locationFormObj != null)
								SetLocActiveAvatar(locationFormObj,true);
							
							LocationFormAvatar _tempparent = Copy();
							LocationForm _tempparentform = _tempparent.formdata;
							// For a hit avatar, the group check and the swap both use that
							// avatar's form, so this branch always swaps and never moves.
							LocationFormAvatar _tempchild = hit.transform.gameObject.GetComponent<LocationFormAvatar>();
							
							if(_tempchild._formdata.groupIndex != _formdata.groupIndex || _tempchild._formdata.groupIndex != _main.locManager.currentGorupIndex)
							{
								_ismounted = false;
								if(formdata.hero == null)
								{
									_formdata.OnClicked2Target();
									_slotdata.ismounted = _ismounted;
									_slotdata.RefreshBg(_selected, _ismounted);
								}
								
								_main.locManager.RefreshCount();
								return;
							}
							
							LocationFormAvatar _tempchildchange = _tempchild.Copy();
							LocationForm _tempchildformchange = _tempchildchange.formdata;
							
							formdata.SetAvatar(true, 1, _tempchildchange);
							_tempchildformchange.SetAvatar(true, 1, _tempparent);
							
							if(_slotdata != null)
							{
								_slotdata.RefreshBg(_selected, _ismounted);
								_slotdata.ismounted = _ismounted;
							}
							
							_main.locManager.RefreshCount();
							
							return;
						}
					}
					
					// Reached when the ray hits nothing or an object that is neither a block nor
					// an avatar: the unit counts as unmounted.
					_ismounted = false;
					if(formdata.hero == null)
					{
						_formdata.OnClicked2Target();
						_slotdata.RefreshBg(_selected, _ismounted);
						_slotdata.ismounted = _ismounted;
					}
					_main.locManager.RefreshCount();
				}
			}
		}

		public ClickManager.SELECT_TYPE GetSelType()
		{
			return ClickManager.SELECT_TYPE.BLOCK;
		}

		// Update is called once per frame
		void Update ()
		{
			if(_isdraged)
			{
				// Cursor position in world space, taken from the placement camera.
				Vector3	_temppos = _main._myCamera.ScreenToWorldPoint(Input.mousePosition);
				
				if (_avatar == null && _main.moveAvatar != null)
				{

					bool _notbattle = false;

					if(_slotdata != null)
					{
						if(_slotdata.merData != null)
						{
							// The slot is preferred over the form's hero, and only the mercenary
							// path passes merData through.
							_avatar = AvatarUtil.MakeAvatarWithUI(_slotdata.avaid, _main.moveAvatar.transform, _notbattle, _slotdata.merData);
						}
						if(_slotdata.heroData != null)
						{
							_avatar = AvatarUtil.MakeAvatarWithUI(_slotdata.avaid, _main.moveAvatar.transform, _notbattle, null);
						}
					}
					else if(_formdata.hero != null)
					{
						_avatar = AvatarUtil.MakeAvatarWithUI(_formdata.hero.mForm.avaid, _main.moveAvatar.transform, _notbattle, null);
					}
					Debug.Log("create");
				}
				if (_avatar != null)
					_avatar.gameObject.transform.position  = _temppos;
				
				
				Ray ray = _main._myCamera.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit))
				{
					UnityEngine.GameObject _hitobj = hit.transform.gameObject;
					// Hovering this avatar or its own form exits early, which also skips the
					// half-alpha step at the end of Update for this frame.
					if(_hitobj == this.gameObject || _hitobj == _formdata.gameObject)//except with my self..
						return;
					
					if(_hitobj.tag == "block")//if hit object == LocationForm..
					{
						if(locationFormObj == null)
						{
							LocationForm _tempform = _hitobj.GetComponent<LocationForm>();
							// On a group mismatch no preview is made and locationFormObj stays
							// null, so the same check runs again on the next frame.
							if(_tempform.groupIndex != _formdata.groupIndex || _tempform.groupIndex != _main.locManager.currentGorupIndex)
							{
								return;
							}
							
							locationFormObj = _hitobj;
							
							Debug.Log("LocationFormAvatar _isdraged: block,locationFormObj == null ");

							if (_avatarAlpha == null && _main.alphaAvatar != null)
							{
								// Hides the hovered form's occupant so the preview stands in its
								// place.
								if(locationFormObj != null)
									SetLocActiveAvatar(locationFormObj, false);
								
								SetMakeAvatar();
								
								if(_avatarAlpha != null)
								{
									// The preview takes the target's x and y with z forced to 0.
									_avatarAlpha.gameObject.transform.position = new Vector3(_hitobj.transform.position.x, _hitobj.transform.position.y, 0);
								}
							}

							// SetSwapAvatar only acts on an occupied form, so an empty target gets
							// no swap preview.
							if(_avatarAlpha_2 == null)
							{
								if(_main.alphaAvatar_2 != null)
								{
									LocationForm _hitform = _hitobj.GetComponent<LocationForm>();
									
									if(_hitform != null)
									{
										SetSwapAvatar(_hitform);
									}
								}
							}
						}
						else if(_hitobj != locationFormObj)
						{
							// Moving to a different form clears both previews and shows the
							// previous form's avatar again before the new target is checked.
							DeleteAlphaAvatar();
							
							if(locationFormObj != null)
								SetLocActiveAvatar(locationFormObj, true);
							
							LocationForm _tempform = _hitobj.GetComponent<LocationForm>();

							if(_tempform.groupIndex != _formdata.groupIndex || _tempform.groupIndex != _main.locManager.currentGorupIndex)
							{
								// On a mismatch here, locationFormObj still points to the previous
								// form, whose avatar has already been shown again.
								return;
							}
							
							locationFormObj = _hitobj;
							
							Debug.Log("LocationFormAvatar _isdraged: block, hitObj != locationFormObj ");
							
							if (_avatarAlpha == null && _main.alphaAvatar != null)
							{							
								if(locationFormObj != null)
									SetLocActiveAvatar(locationFormObj, false);
								
								SetMakeAvatar();
								
								if(_avatarAlpha != null)
								{
									_avatarAlpha.gameObject.transform.position = new Vector3(_hitobj.transform.position.x, _hitobj.transform.position.y, 0);
								}
							}

							if(_avatarAlpha_2 == null)
							{
								if(_main.alphaAvatar_2 != null)
								{
									LocationForm _hitform = _hitobj.GetComponent<LocationForm>();
									
									if(_hitform != null)
									{
										SetSwapAvatar(_hitform);
									}
								}
							}
						}
					}
					else if(_hitobj.tag == "avatar")//if hit object == LocationFormAvatar..
					{
						if(locationFormObj == null)
						{
							DeleteAlphaAvatar();
							
							if(locationFormObj != null)
								SetLocActiveAvatar(locationFormObj, true);
							
							LocationFormAvatar _tempform = _hitobj.GetComponent<LocationFormAvatar>();

							if(_tempform.formdata.groupIndex != _formdata.groupIndex || _tempform.formdata.groupIndex != _main.locManager.currentGorupIndex)
							{
								return;
							}
							
							// For a hovered avatar, the stored target is its parent object, the
							// form it sits on.
							locationFormObj = _hitobj.transform.parent.gameObject;
							
							Debug.Log("LocationFormAvatar _isdraged: avatar, locationFormObj == null");
							
							if (_avatarAlpha == null && _main.alphaAvatar != null)
							{
								if(locationFormObj != null)
									SetLocActiveAvatar(locationFormObj, false);
								
								SetMakeAvatar();
								
								if(_avatarAlpha != null)
								{
									_avatarAlpha.gameObject.transform.position = new Vector3(_hitobj.transform.position.x, _hitobj.transform.position.y, 0);
								}
							}

							if(_avatarAlpha_2 == null)
							{		
								if(_main.alphaAvatar_2 != null)
								{
									LocationFormAvatar _hitform = _hitobj.GetComponent<LocationFormAvatar>();
									
									if(_hitform != null && _hitform.formdata != null)
									{
										SetSwapAvatar(_hitform.formdata);
									}
								}
							}
						}
						else if(_hitobj != locationFormObj)
						{
							DeleteAlphaAvatar();
							
							if(locationFormObj != null)
								SetLocActiveAvatar(locationFormObj, true);
							
							LocationFormAvatar _tempform = _hitobj.GetComponent<LocationFormAvatar>();

							if(_tempform.formdata.groupIndex != _formdata.groupIndex || _tempform.formdata.groupIndex != _main.locManager.currentGorupIndex)
							{
								return;
							}
							
							locationFormObj = _hitobj.transform.parent.gameObject;
							
							Debug.Log("LocationFormAvatar _isdraged: avatar, hitObj != locationFormObj");

							if (_avatarAlpha == null && _main.alphaAvatar != null)
							{							
								if(locationFormObj != null)
									SetLocActiveAvatar(locationFormObj, false);
								
								SetMakeAvatar();
								
								if(_avatarAlpha != null)
								{
									_avatarAlpha.gameObject.transform.position = new Vector3(_hitobj.transform.position.x, _hitobj.transform.position.y, 0);
								}
							}

							if(_avatarAlpha_2 == null)
							{
								if(_main.alphaAvatar_2 != null)
								{
									LocationFormAvatar _hitform = _hitobj.GetComponent<LocationFormAvatar>();
									
									if(_hitform != null && _hitform.formdata != null)
									{
										SetSwapAvatar(_hitform.formdata);
									}
								}
							}
						}
					}
					else
					{
						// Over anything else, the previews are removed; the hovered form is
						// restored and forgotten only when the target preview exists.
						Debug.Log("LocationFormAvatar delete");
						
						if(_avatarAlpha != null)
						{
							DestroyImmediate(_avatarAlpha.gameObject);
							
							if(locationFormObj != null)
								SetLocActiveAvatar(locationFormObj, true);
							
							locationFormObj = null;
						}
						if(_avatarAlpha_2 != null)
						{
							DestroyImmediate(_avatarAlpha_2.gameObject);
						}
					}
				}
				
				if(_avatarAlpha_2 == null)
				{
					// With no swap preview the own form is half transparent; MakeAvatar2 sets it
					// to 0 instead, so the swap preview replaces it.
					_formdata.SetAlpha(0.5f);
				}
			}
			else
			{
				// When not dragging, every frame clears any avatar left over from the last drag.
				AvatarInit();
			}
		}

		/// <summary>
		/// DestroyImmediate removes the previews at once, so the previews created later in the same
		/// frame do not overlap the old ones.
		/// </summary>
		void DeleteAlphaAvatar()
		{
			if(_avatarAlpha != null)
			{
				DestroyImmediate(_avatarAlpha.gameObject);
			}
			if(_avatarAlpha_2 != null)
			{
				DestroyImmediate(_avatarAlpha_2.gameObject);
			}
		}

		/// <summary>
		/// Uses Destroy, which removes the objects at the end of the frame.
		/// </summary>
		void AvatarInit()
		{
			if(_avatar != null)
			{
				Destroy(_avatar.gameObject);
			}
			if(_avatarAlpha != null)
			{
				Destroy(_avatarAlpha.gameObject);
			}
			if(_avatarAlpha_2 != null)
			{
				Destroy(_avatarAlpha_2.gameObject);
			}
		}

		/// <summary>
		/// Shows or hides a form's avatar through the form's SetAlpha(bool), only when that form is
		/// occupied; it does nothing for null or for an object without a LocationForm.
		/// </summary>
		void SetLocActiveAvatar(UnityEngine.GameObject _lfobj, bool _view)
		{
			if(_lfobj == null)
				return;
			LocationForm _lf = _lfobj.GetComponent<LocationForm>();
			if(_lf == null)
				return;
			if(_lf.IsHaveAvatar())
			{
				_lf.SetAlpha(_view);
			}
		}

		/// <summary>
		/// Creates the target preview under the owner's alphaAvatar with sprite alpha 0.7.
		/// </summary>
		public void MakeAvatar(string avaid, MercenaryInfo mer)
		{
			bool _notbattle = false;
			_avatarAlpha = AvatarUtil.MakeAvatarWithUI(avaid, _main.alphaAvatar.transform, _notbattle, mer);
			_avatarAlpha.eAvatar.mSpr.alpha = 0.7f;
		}

		/// <summary>
		/// Creates the swap preview under alphaAvatar_2 at sprite alpha 0.7 and sets the own form's
		/// alpha to 0 so the original is hidden behind it.
		/// </summary>
		public void MakeAvatar2(string avaid, MercenaryInfo mer)
		{
			bool _notbattle = false;
			_avatarAlpha_2 = AvatarUtil.MakeAvatarWithUI(avaid, _main.alphaAvatar_2.transform, _notbattle, mer);
			_avatarAlpha_2.eAvatar.mSpr.alpha = 0.7f;

			_formdata.SetAlpha(0);
		}

		/// <summary>
		/// Picks the avatar id from the slot's mercenary or hero, or else from the form's hero.
		/// </summary>
		void SetMakeAvatar()
		{
			if(_slotdata != null)
			{
				if(_slotdata.merData != null)
				{
					MakeAvatar(_slotdata.merData.mForm.avaid, _slotdata.merData);
				}
				if(_slotdata.heroData != null)
				{
					MakeAvatar(_slotdata.heroData.mForm.avaid, null);
				}
			}
			else if(_formdata.hero != null)
			{
				MakeAvatar(_formdata.hero.mForm.avaid, null);
			}
		}

		/// <summary>
		/// Same choice as SetMakeAvatar, but taken from the hovered form's slot or hero.
		/// </summary>
		void SetSwapMakeAvatar(LocationForm _loc)
		{
			if(_loc == null)
				return;
			
			LocationForm _lf = _loc.GetComponent<LocationForm>();
			
			if(_lf == null)
				return;
			
			if(_lf.slot != null)
			{
				if(_lf.slot.merData != null)
				{
					MakeAvatar2(_lf.slot.merData.mForm.avaid, _lf.slot.merData);
				}
				if(_lf.slot.heroData != null)
				{
					MakeAvatar2(_lf.slot.heroData.mForm.avaid, null);
				}
			}
			else if(_lf.hero != null)
			{
				MakeAvatar2(_lf.hero.mForm.avaid, null);
			}
		}

		/// <summary>
		/// Only an occupied form gets a swap preview, placed at this avatar's x and y with z 0.
		/// </summary>
		void SetSwapAvatar(LocationForm _loc)
		{
			if(_loc.IsHaveAvatar())
			{
				SetSwapMakeAvatar(_loc);
				
				if(_avatarAlpha_2 != null)
				{
					_avatarAlpha_2.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y, 0);
				}
			}
		}
	}
}
