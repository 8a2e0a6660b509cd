/*
 * Turns a shop-list server reply into ShopItemData arrays. Parse converts every product.
 * ParsePackge keeps only the products whose package_type equals the requested one. Both return
 * null on a non-200 status. They show an error popup first unless NetErrorManager.CheckCommonError
 * returns true.
 */
using System;
using UnityEngine;

namespace ZALVAZO
{
	public class ShopItemListPaser
	{
		public ShopItemListPaser()
		{
		}

		public ShopItemData[] Parse( Result res )
		{
			int status = (int)res.output["status"];
			if( status != 200 ) {
				if(NetErrorManager.CheckCommonError(status))
					return null;
				
				Popup.Show( "error ResultShopList " + status.ToString(), Popup.Type.OK );
				return null;
			}

            LitJson.JsonData productArray = res.output["data"]["products"];
            int count = productArray.Count;
            // The array matches the product count and keeps the server's order. Sorting is left to
            // the caller.
            ShopItemData[] items = new ShopItemData[count];

            for (int i = 0; i < count; i++)
            {
                ShopItemData data = new ShopItemData();
                data.sortNo = (int)productArray[i]["sort_no"];
                data.productCode = (string)productArray[i]["product_code"];
                data.name = (string)productArray[i]["name"];
                data.productType = (int)productArray[i]["product_type"];
                data.targetNo = (int)productArray[i]["target_no"];
                data.amount = (int)productArray[i]["amount"];
                data.moneyType = (int)productArray[i]["money_type"];
                data.primeCost = (int)productArray[i]["prime_cost"];
                data.saleCost = (int)productArray[i]["sale_cost"];
                data.bonus = (int)productArray[i]["bonus"];
                data.month_base_amount = (int)productArray[i]["month_base_amount"];
                data.month_bonus_percent = (int)productArray[i]["month_bonus_percent"];
                // The unit field becomes moneyCode, which the slot shows next to cash prices.
                data.moneyCode = (string)productArray[i]["unit"];
                items[i] = data;
            }
            return items;
        }

		public ShopItemData[] ParsePackge( Result res, int curShopType, int packgetype )
		{
			Debug.Log("res.data " + res.data);

			int status = (int)res.output["status"];
			if( status != 200 ) 
			{
				if(NetErrorManager.CheckCommonError(status))
					return null;
				
				
				Popup.Show( "error ResultShopList " + status.ToString(), Popup.Type.OK );
				return null;
			}

			LitJson.JsonData productArray = res.output[ "data" ][ "products" ];
			int totalCount = productArray.Count;

			int packageShopCount = 0;
			// A first pass counts the matching products so the array can be sized exactly. The
			// count is taken only when curShopType is one of the two package types in the
			// condition.
			if(curShopType == (int)PackageLimitShop.BIG_SALE_PACKAGE_TYPE 
			   || curShopType == (int)PackageLimitShop.AFREECA_PACKAGE_TYPE)
			{
				for (int i = 0; i < totalCount; i++) 
				{
					int package_type = (int)productArray[i]["package_type"];

					if(package_type == packgetype)
					{
						packageShopCount++;
					}
				}
			}


			int count = 0;
			ShopItemData[] items = new ShopItemData[ packageShopCount ];
			
			for( int i = 0; i < totalCount; i++ )
			{
				int package_type = (int)productArray[i]["package_type"];

				// count holds the next free index. For example, package types [1, 2, 1] with
				// packgetype 1 place products 0 and 2 at indices 0 and 1.
				if(package_type != packgetype)
					continue;

				ShopItemData data = new ShopItemData();
				data.sortNo = (int)productArray[ i ][ "sort_no" ];
				data.productCode = (string)productArray[ i ][ "product_code" ];
				data.name = (string)productArray[ i ][ "name" ];
				data.productType = (int)productArray[ i ][ "product_type" ];
				data.targetNo = (int)productArray[ i ][ "target_no" ];
				data.amount = (int)productArray[ i ][ "amount" ];
				data.moneyType = (int)productArray[ i ][ "money_type" ];
				data.primeCost = (int)productArray[ i ][ "prime_cost" ];
				data.saleCost = (int)productArray[ i ][ "sale_cost" ];
				data.bonus = (int)productArray[ i ][ "bonus" ];
				data.month_base_amount = (int)productArray[ i ][ "month_base_amount" ];
				data.month_bonus_percent = (int)productArray[ i ][ "month_bonus_percent" ];
				data.moneyCode = (string)productArray[i]["unit"];

				items[count++] = data;
			}

			return items;
		}
	}

}
