/*
 * Shows one shop product in a slot and forwards clicks to the owning PopupCashShop. SetData
 * registers the product in IABManager's product dictionary and sets the icon, price, name, bonus
 * amount and sale mark. Given null, it hides the slot instead. OnClick passes the slot to
 * main.OnClickSlot only while the slot holds data.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace ZALVAZO
{
	public class PopupItemListSlot : MonoBehaviour
	{
		public PopupCashShop main;
		public UISprite saleMark;
		public UISprite icon;
		public UISprite moneyType;
		public UILabel txtCost;
		public UILabel txtSale;
		public UILabel txtName;
		public UILabel txtMoneyCode;
		public UILabel txtBonusAmount;

		public UILabel txtPrevSale;
		public GameObject objLineEvent;
		
		/// <summary>
		/// Read by PopupCashShop in AIBBuy and OnClickSlot.
		/// </summary>
		public  ShopItemData info{get { return _info; }}
		private ShopItemData _info;
		Color brownColor = new Color(94, 51, 38, 255);

		public void SetData( ShopItemData data )
		{
			_info = data;
			if( _info == null ) {
				Debug.LogWarning( "ShopItemData is null !!!" );
				this.gameObject.SetActive( false );
				return;
			}

            Dictionary<string, ShopItemData> dicData = IABManager.Instance.dicProduct;
            // The first registration wins. A later product with the same code keeps the earlier
            // entry.
            if (!dicData.ContainsKey(data.productCode))
                IABManager.Instance.dicProduct.Add(data.productCode, data);


			Debug.Log(data.ToString());
			this.gameObject.SetActive( true );
			moneyType.gameObject.SetActive( true );
			
			thumbnailLoader.setIconAtlas( ref icon );
			
			icon.spriteName = GameData.Instance.mItems.Get( data.targetNo ).icon;
			icon.MakePixelPerfect();
			
			Debug.Log("data.moneyType >> " + data.moneyType);
			if( data.moneyType == 1 ) // 현금
			{
				// Cash prices arrive in hundredths. A saleCost of 1099 shows as 10.99, and 1000
				// shows as 10.
				txtCost.text = (data.saleCost/100f).ToString( "###,##0.##" );
				txtMoneyCode.text = data.moneyCode;
			}
			else
			{
				txtCost.text = data.saleCost.ToString( "###,##0" );
				txtMoneyCode.text = string.Empty;
			}

			txtName.text = DataString.GetLineFeed(data.name);
			txtSale.text = string.Empty;
			objLineEvent.SetActive(true);

			this.SetActiveChild( objLineEvent, true );

			// 가변광고 : 이벤트 수치는 월정량에 따라 가변 0이면 정상가 
			if( null != txtBonusAmount )
			{
				StringBuilder strBuilder = new StringBuilder();
				// With a monthly base amount the label shows two lines, the amount over the base.
				// For example, amount 1200 and base 1000 give "1,200" then "1,000". Without a base
				// only the amount shows and the event line is hidden.
				if(data.month_base_amount > 0)
				{
					strBuilder.Append( data.amount.ToString( "###,##0" ) );
					strBuilder.Append("\n");
					strBuilder.Append( data.month_base_amount.ToString( "###,##0" ) );
				}
				else
				{
					strBuilder.Append( data.amount.ToString( "###,##0" ) );
					objLineEvent.SetActive(false);
				}
				
				txtBonusAmount.text = strBuilder.ToString();
			}
			
			if( data.bonus > 0 )
			{
				saleMark.gameObject.SetActive( true );

				// A positive monthly percent selects the second sale style, which also fills the
				// previous-sale label. Otherwise the first style clears that label.
				if(data.month_bonus_percent > 0)
				{
					saleMark.spriteName = "shop_deco_event2";
					txtSale.color = Color.white;
					txtSale.text = "+" + DataString.Get( "SHOP_SALE_MENT", "<>PER<>", data.bonus ) + "\n";
					objLineEvent.SetActive(true);
					txtPrevSale.text = DataString.Get( "SHOP_SALE_MENT", "<>PER<>", data.month_bonus_percent );
				}
				else
				{
					saleMark.spriteName = "shop_deco_event1";
					txtSale.text = "+" + DataString.Get( "SHOP_SALE_MENT", "<>PER<>", data.bonus );
					txtPrevSale.text = string.Empty;

					if(data.month_base_amount > 0)
					{
						// 전체 숨기고 원하는것만 보이자 
						SetActiveChild(objLineEvent, false);
						Transform tr = objLineEvent.transform.FindChild("Spr_prevAmount");					
						
						if(null != tr)
						{
							tr.gameObject.SetActive(true);
						}
					}
				}
			}
			else
			{
				saleMark.gameObject.SetActive( false );
				txtSale.text = string.Empty;
			}	

			// Money types 1 to 4 choose the currency sprite. Any other value keeps the sprite from
			// an earlier call.
			if( data.moneyType == 1 ) // 현금
				moneyType.spriteName = "ui_popup_cash_bg";
			else if( data.moneyType == 2 ) // 별
				moneyType.spriteName = "ui_popup_star_bg";
			else if( data.moneyType == 3 ) // 젤
				moneyType.spriteName = "common_gold_mark";
			else if( data.moneyType == 4 ) // 포인트
				moneyType.spriteName = "common_info_mark_mileage";

			moneyType.MakePixelPerfect();
		}

		/// <summary>
		/// Ignores a null target and changes only direct children, not deeper descendants.
		/// </summary>
		void SetActiveChild(GameObject targetObj, bool isActive)
		{
			if(null == targetObj)
				return;
			
			for(int i = 0 ; i < targetObj.transform.childCount ; ++i )
			{
				Transform tr = targetObj.transform.GetChild(i);
				if(null != tr)
				{
					tr.gameObject.SetActive(isActive);
				}
			}
		}

		void OnClick( )
		{
			if( _info == null ) return;
			main.OnClickSlot( this );
		}

	}

}
