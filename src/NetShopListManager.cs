/*
 * Loads shop price lists one shop type at a time and copies the prices into static MetaData
 * fields. Callers queue types with Add, set loadComplete and call Load. LoadNext dequeues a type
 * and sends one request, and ResultShopList parses the reply and calls LoadNext again, so only one
 * request is in flight at a time. When the queue empties loadComplete fires, which happens at once
 * if nothing was queued.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;

public class NetShopListManager : MonoBehaviour {
  /// <summary>
  /// Callback type that signals the end of the whole queue.
  /// </summary>
  public delegate void ShoptListLoadComplete();


  /// <summary>
  /// Must be set before Load, since LoadNext invokes it without a null check once the queue is
  /// empty.
  /// </summary>
  public ShoptListLoadComplete  loadComplete;
  
  /// <summary>
  /// Pending shop types, loaded in the order they were added.
  /// </summary>
  private Queue<int>  _list = new Queue<int>();
  private int _current;

  static  Dictionary<string, int> mm;
  public void Add( int shopType ){
    _list.Enqueue( shopType );
  }

  private void LoadNext(){ 
    if( _list.Count == 0)
    {
      loadComplete();
      return;
    }

    // _current holds the shop type of the request now in flight.
    _current = _list.Dequeue();

    UserInfo ui  = GameInfo.Instance.mUserInfo;
    
    JsonWriter json = new JsonWriter();
    json.WriteObjectStart();
    json.WritePropertyName("cmd");  json.Write ( 51030 );
    json.WritePropertyName("shop_type"); json.Write( _current );
    json.WritePropertyName("market"); json.Write("GOOGLE");
    json.WritePropertyName("location"); json.Write(LGExtension.countryCode);
    json.WritePropertyName("session"); json.Write(ui.mSession);
    json.WritePropertyName("kakao_id"); json.Write(ui.mKakaoId);
    json.WritePropertyName("user_no"); json.Write(ui.mUserNo);   
    json.WriteObjectEnd();

    // The handler is named by string; no screen lock is taken for these requests.
    Connector.Instance.Query(json.ToString(), this.gameObject, "ResultShopList", "ShowMessageRetry", true);
  }

  public void Load(){
    LoadNext();
  }

  private void ResultShopList(Result res){
    int result = (int)res.output["status"];
    Debug.Log("ResultShopList:[" + result + "]");
    
    if (200 != result)
    {
      // A common error returns without calling LoadNext, so the rest of the queue is not loaded
      // and loadComplete does not fire.
      if (NetErrorManager.CheckCommonError(result))
      {
        return;
      }
      
      // Other errors show a popup and then fall through to LoadNext, so the remaining types still
      // load.
      Popup.Show("error NetShopListManager " + result.ToString(), Popup.Type.OK);
    } else{
      JsonData products = res.output["data"]["products"];
      int count = products.Count;
      for( int i = 0 ; i < count ; i++ ){
        string product_code = (string)products[i]["product_code"];
        // Codes whose first seven characters are "skillup" go into dictionaries keyed by the full
        // product code.
        if( product_code.Substring(0, 7)  == "skillup"){
          MetaData.skillUpSale[ product_code ]= (int)products[i]["sale_cost"];
          MetaData.skillUpPrime[product_code]= (int)products[i]["prime_cost"];
        }else if(product_code == "gacha.0001"){
          MetaData.starMerLareGachaSale = (int)products[i]["sale_cost"];
          MetaData.starMerLareGachaPrime = (int)products[i]["prime_cost"];
        }else if(product_code == "gacha.0002"){
          MetaData.starMerLareGachaContinueSale = (int)products[i]["sale_cost"];
          MetaData.starMerLareGachaContinuePrime = (int)products[i]["prime_cost"];
        }else if(product_code == "merc.0001"){
          MetaData.starMerReivalCostSale = (int)products[i]["sale_cost"];
          MetaData.starMerReivalCostPrime = (int)products[i]["prime_cost"];
        }else if(product_code == "slot.0001"){
          MetaData.starMerSlotExtendSale = (int)products[i]["sale_cost"];
          MetaData.starMerSlotExtendPrime = (int)products[i]["prime_cost"];
        }else if(product_code == "slot.0002"){
          MetaData.starSpecialSkillSlotExtendSale = (int)products[i]["sale_cost"];
          MetaData.starSpecialSkillSlotExtendPrime = (int)products[i]["prime_cost"];
        }else if(product_code == "slot.0003"){
          MetaData.starBattleItemSlotExtendSale = (int)products[i]["sale_cost"];
          MetaData.starBattleItemSlotExtendPrime = (int)products[i]["prime_cost"];
        }else if(product_code == "slot.0004"){
          MetaData.starFriendSlotExtendSale = (int)products[i]["sale_cost"];
          MetaData.starFriendSlotExtendPrime = (int)products[i]["prime_cost"];
        }
        else if(product_code == "ap.0001"){
            MetaData.apChargeSale = (int)products[i]["sale_cost"];
            MetaData.apChargePrime = (int)products[i]["prime_cost"];         
        }
        else if(product_code == "dayfield.0001"){
          MetaData.specialFieldOpenSale = (int)products[i]["sale_cost"];
          MetaData.specialFieldOpenPrime = (int)products[i]["prime_cost"];
        }
        else if(product_code == "limit.0001"){
          MetaData.limitBreakResetSale = (int)products[i]["sale_cost"];
          MetaData.limitBreakResetPrime = (int)products[i]["prime_cost"];
        }
        else if(product_code == "guild.0001"){
          MetaData.initGuildBuffSale = (int)products[i]["sale_cost"];
          MetaData.initGuildBuffPrime = (int)products[i]["prime_cost"];
        }
        else if(product_code == "hero.0001"){
          // Hero codes map to keys 1000 to 1006 in order, e.g. hero.0003 goes to key 1002, and the
          // product code is stored under the same key.
          MetaData.heroBuySale[1000] = (int)products[i]["sale_cost"];
          MetaData.heroBuyPrime[1000] = (int)products[i]["prime_cost"];
          MetaData.heroBuyProductCode[1000] = product_code;
        }
        else if(product_code == "hero.0002"){
          MetaData.heroBuySale[1001] = (int)products[i]["sale_cost"];
          MetaData.heroBuyPrime[1001] = (int)products[i]["prime_cost"];
          MetaData.heroBuyProductCode[1001] = product_code;
        }
        else if(product_code == "hero.0003"){
          MetaData.heroBuySale[1002] = (int)products[i]["sale_cost"];
          MetaData.heroBuyPrime[1002] = (int)products[i]["prime_cost"];
          MetaData.heroBuyProductCode[1002] = product_code;
        }
        else if(product_code == "hero.0004"){
          MetaData.heroBuySale[1003] = (int)products[i]["sale_cost"];
          MetaData.heroBuyPrime[1003] = (int)products[i]["prime_cost"];
          MetaData.heroBuyProductCode[1003] = product_code;
        }
        else if(product_code == "hero.0005"){
          MetaData.heroBuySale[1004] = (int)products[i]["sale_cost"];
          MetaData.heroBuyPrime[1004] = (int)products[i]["prime_cost"];
          MetaData.heroBuyProductCode[1004] = product_code;
        }
        else if(product_code == "hero.0006"){
          MetaData.heroBuySale[1005] = (int)products[i]["sale_cost"];
          MetaData.heroBuyPrime[1005] = (int)products[i]["prime_cost"];
          MetaData.heroBuyProductCode[1005] = product_code;
        }
        else if(product_code == "hero.0007"){
          MetaData.heroBuySale[1006] = (int)products[i]["sale_cost"];
          MetaData.heroBuyPrime[1006] = (int)products[i]["prime_cost"];
          MetaData.heroBuyProductCode[1006] = product_code;
        }
      
      }
    }

    // Runs after a success or a non-common error and moves on to the next queued type.
    LoadNext();
  }
}
