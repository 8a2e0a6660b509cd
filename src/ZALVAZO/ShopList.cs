/*
 * Loads a shop product list from the server and rebuilds a UIGrid of ItemSlot4Shop instances from
 * it. GetShopList sends the request and locks the screen. ResultShopList fires onShopListLoaded,
 * unlocks, parses the products and calls SetData. SetData destroys the old slots and creates one
 * slot per product from an asset bundle. It routes slot clicks to eventReciver under
 * slotClickFunctionName.
 */
using System;
using UnityEngine;
using LitJson;

namespace ZALVAZO
{
	public class ShopList : MonoBehaviour
	{
		public delegate void OnShopListLoaded();

		public UIGrid grid;
		public UILabel txtEvent;
		public UIDraggablePanel drag;
		[HideInInspector]public GameObject eventReciver;
		/// <summary>
		/// Default method name that each slot calls on eventReciver when clicked.
		/// </summary>
		[HideInInspector]public string slotClickFunctionName = "OnSlotClick";
		public OnShopListLoaded onShopListLoaded;
		
		public void GetShopList( int shopType )
		{
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			JsonWriter jw = new JsonWriter();
			jw.WriteObjectStart();
			jw.WritePropertyName( "cmd" );		jw.Write( 51030 );
			jw.WritePropertyName( "shop_type" );	jw.Write( shopType );
			jw.WritePropertyName( "market" );		jw.Write( "GOOGLE" );
			jw.WritePropertyName( "location" );	jw.Write( LGExtension.countryCode );
			jw.WritePropertyName( "session" );		jw.Write( userInfo.mSession );
			jw.WritePropertyName( "kakao_id" );	jw.Write( userInfo.mKakaoId );
			jw.WritePropertyName( "user_no" );		jw.Write( userInfo.mUserNo );
			jw.WriteObjectEnd();
			
			ScreenLock.Instance.Lock ();
			Connector.Instance.Query( jw.ToString(), gameObject, "ResultShopList", "ShowMessageRetry", true );
		}
		
		void ResultShopList( Result res )
		{
			// Fires before the status check, so listeners hear about failed loads too.
			if( onShopListLoaded != null ) onShopListLoaded();
			ScreenLock.Instance.UnLock ();
			int status = (int)res.output[ "status" ];
			if( status != 200 ) {
				if(NetErrorManager.CheckCommonError(status))
					return;
				
				Popup.Show( "error ResultShopList " + status.ToString(), Popup.Type.OK );
				return;
			}
			LitJson.JsonData productArray = res.output[ "data" ][ "products" ];

			int count = productArray.Count;
			ShopItemData[] items = new ShopItemData[ count ];
			
			for( int i = 0; i < count; i++ ) {
				ShopItemData data = new ShopItemData();
				 data.sortNo			= (int)productArray[ i ][ "sort_no" ];
				data.productCode	= (string)productArray[ i ][ "product_code" ];
				data.name			= (string)productArray[ i ][ "name" ];
				data.productType		= (int)productArray[ i ][ "product_type" ];
				data.targetNo		= (int)productArray[ i ][ "target_no" ];
				data.amount			= (int)productArray[ i ][ "amount" ];
				data.moneyType		= (int)productArray[ i ][ "money_type" ];
				data.primeCost		= (int)productArray[ i ][ "prime_cost" ];
				data.saleCost		= (int)productArray[ i ][ "sale_cost" ];
				data.bonus			= (int)productArray[ i ][ "bonus" ];
				// Only the base fields are read here. The monthly fields and unit stay at their
				// defaults.
				items[ i ] = data;
			}
			SetData( items );
		}
		
		void SetData( ShopItemData[] items )
		{
			drag.ResetPosition ();
			
			// Destroy takes effect at the end of the frame. DetachChildren removes the old slots
			// from the grid at once, so the new layout ignores them.
			foreach (Transform ob in grid.transform) {
				GameObject.Destroy(ob.gameObject);
			}
			
			grid.transform.DetachChildren ();
			foreach( ShopItemData item in items ){
				GameObject t = ABManager.Instans.Get<GameObject>("UI_LV1","ItemSlot4Shop");
				GameObject go = GameObject.Instantiate(t) as GameObject;
				go.transform.parent = grid.transform;
				// Resets the scale after parenting so the slot keeps its prefab size under the
				// grid.
				go.transform.localScale = Vector3.one;
				ItemSlot4Shop slot = go.GetComponent<ItemSlot4Shop>();
				slot.eventReciver = eventReciver;
				slot.ClickFunctionName = slotClickFunctionName;
				slot.SetData( item );
			}
			// Asks the grid to lay out the new children on its next update.
			grid.repositionNow = true;
		}
	}
}
