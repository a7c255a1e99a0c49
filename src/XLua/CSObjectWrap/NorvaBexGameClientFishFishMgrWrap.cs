#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
#endif

using UnityEngine;
using System;
using System.Collections.Generic;
using XLua;
using NorvaBex.GameClient.Fish;


namespace XLua.CSObjectWrap
{
    public class NorvaBexGameClientFishFishMgrWrap
    {
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(NorvaBex.GameClient.Fish.FishMgr);
			Utils.BeginObjectRegister(type, L, translator, 0, 35, 3, 3, -1);
			
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetFishTfById", _m_GetFishTfById);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "FarmFishGetReward", _m_FarmFishGetReward);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateSingleFarmFish", _m_CreateSingleFarmFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RefreshFarmFishPool", _m_RefreshFarmFishPool);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "LuaCatchFarmFish", _m_LuaCatchFarmFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RestCirculatePath", _m_RestCirculatePath);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "FishDieBySkill", _m_FishDieBySkill);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RecoveryFromation", _m_RecoveryFromation);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RestBossAttackPath", _m_RestBossAttackPath);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateBossFish", _m_CreateBossFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateSingleFish", _m_CreateSingleFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateGroupFish", _m_CreateGroupFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateFormation", _m_CreateFormation);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CreateFormationFish", _m_CreateFormationFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "FishDie", _m_FishDie);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "FishDieByBomb", _m_FishDieByBomb);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetBossFishDieAnimType", _m_GetBossFishDieAnimType);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "DieBySameBomb", _m_DieBySameBomb);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetFrozen", _m_SetFrozen);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetAllFishSpeed", _m_SetAllFishSpeed);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "FishTideCome", _m_FishTideCome);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "DespawnSingleFish", _m_DespawnSingleFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "DespawnAllFish", _m_DespawnAllFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "DespawnAllFish2", _m_DespawnAllFish2);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetFishById", _m_GetFishById);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetFishByObj", _m_GetFishByObj);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "GetFishOrder", _m_GetFishOrder);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "UseSkill", _m_UseSkill);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ResetAutoAndSuoDing", _m_ResetAutoAndSuoDing);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RectangleCollider", _m_RectangleCollider);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "CircleCollider", _m_CircleCollider);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "ShanXingCoiilder", _m_ShanXingCoiilder);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SelectRateMaxFish", _m_SelectRateMaxFish);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "NoSuoDing", _m_NoSuoDing);
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "SetSuoDing", _m_SetSuoDing);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "isYuChaoCome", _g_get_isYuChaoCome);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "isLock", _g_get_isLock);
            Utils.RegisterFunc(L, Utils.GETTER_IDX, "temp", _g_get_temp);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "isYuChaoCome", _s_set_isYuChaoCome);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "isLock", _s_set_isLock);
            Utils.RegisterFunc(L, Utils.SETTER_IDX, "temp", _s_set_temp);
            
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);

			Utils.BeginClassRegister(type, L, __CreateInstance, 3, 0, 0);
			Utils.RegisterFunc(L, Utils.CLS_IDX, "Get", _m_Get_xlua_st_);
            Utils.RegisterFunc(L, Utils.CLS_IDX, "GetFishNameByType", _m_GetFishNameByType_xlua_st_);
            
			Utils.EndClassRegister(type, L, translator);
        }
        
		
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				if(LuaAPI.lua_gettop(L) == 1)
				{
					
					NorvaBex.GameClient.Fish.FishMgr gen_ret = new NorvaBex.GameClient.Fish.FishMgr();
					translator.Push(L, gen_ret);
                    
					return 1;
				}
				
			}
			catch(System.Exception gen_e) {
				return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
			}
            return LuaAPI.luaL_error(L, "invalid arguments to NorvaBex.GameClient.Fish.FishMgr constructor!");
            
        }
        
		
        
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_Get_xlua_st_(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                
                {
                    
                    NorvaBex.GameClient.Fish.FishMgr gen_ret = NorvaBex.GameClient.Fish.FishMgr.Get(  );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetFishTfById(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _fishId = LuaAPI.xlua_tointeger(L, 2);
                    
                    UnityEngine.Transform gen_ret = gen_to_be_invoked.GetFishTfById( _fishId );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_FarmFishGetReward(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _fishId = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.FarmFishGetReward( _fishId );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CreateSingleFarmFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    NorvaBex.GameClient.Fish.FarmFishInfo info = (NorvaBex.GameClient.Fish.FarmFishInfo)translator.GetObject(L, 2, typeof(NorvaBex.GameClient.Fish.FarmFishInfo));
                    int _path = LuaAPI.xlua_tointeger(L, 3);
                    
                    NorvaBex.GameClient.Fish.FishBehaviour gen_ret = gen_to_be_invoked.CreateSingleFarmFish( info, _path );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RefreshFarmFishPool(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    gen_to_be_invoked.RefreshFarmFishPool(  );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_LuaCatchFarmFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _fishId = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.LuaCatchFarmFish( _fishId );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RestCirculatePath(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    NorvaBex.GameClient.Fish.FishBehaviour _fish = (NorvaBex.GameClient.Fish.FishBehaviour)translator.GetObject(L, 2, typeof(NorvaBex.GameClient.Fish.FishBehaviour));
                    
                    gen_to_be_invoked.RestCirculatePath( _fish );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_FishDieBySkill(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    byte[] body = LuaAPI.lua_tobytes(L, 2);
                    
                    gen_to_be_invoked.FishDieBySkill( body );
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }

        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RecoveryFromation(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _countType = LuaAPI.xlua_tointeger(L, 2);
                    float _timeStep = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.RecoveryFromation( _countType, _timeStep );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetFishNameByType_xlua_st_(RealStatePtr L)
        {
            try {
			    
			    
                
                {
                    int _fishType = LuaAPI.xlua_tointeger(L, 1);
                    float _fishRate = (float)LuaAPI.lua_tonumber(L, 2);
                    
                        string gen_ret = NorvaBex.GameClient.Fish.FishMgr.GetFishNameByType( _fishType, _fishRate );
                        LuaAPI.lua_pushstring(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RestBossAttackPath(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    NorvaBex.GameClient.Fish.FishBehaviour _fish = (NorvaBex.GameClient.Fish.FishBehaviour)translator.GetObject(L, 2, typeof(NorvaBex.GameClient.Fish.FishBehaviour));
                    
                    gen_to_be_invoked.RestBossAttackPath( _fish );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CreateBossFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    float _offsetX = (float)LuaAPI.lua_tonumber(L, 2);
                    
                    NorvaBex.GameClient.Fish.FishBehaviour gen_ret = gen_to_be_invoked.CreateBossFish( _offsetX );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CreateSingleFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
                var gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 6
                    && LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER
                    && LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TNUMBER
                    && LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TNUMBER
                    && LuaAPI.lua_type(L, 5) == LuaTypes.LUA_TNUMBER
                    && LuaAPI.lua_type(L, 6) == LuaTypes.LUA_TBOOLEAN)
                {
                    int _fishType = LuaAPI.xlua_tointeger(L, 2);
                    int _adjoin = LuaAPI.xlua_tointeger(L, 3);
                    int _path = LuaAPI.xlua_tointeger(L, 4);
                    float _offsetX = (float)LuaAPI.lua_tonumber(L, 5);
                    bool _bTide = LuaAPI.lua_toboolean(L, 6);
                    
                    NorvaBex.GameClient.Fish.FishBehaviour gen_ret = gen_to_be_invoked.CreateSingleFish( _fishType, _adjoin, _path, _offsetX, _bTide );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                if(gen_param_count == 5
                    && LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER
                    && LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TNUMBER
                    && LuaAPI.lua_type(L, 4) == LuaTypes.LUA_TNUMBER
                    && LuaAPI.lua_type(L, 5) == LuaTypes.LUA_TNUMBER)
                {
                    int _fishType = LuaAPI.xlua_tointeger(L, 2);
                    int _adjoin = LuaAPI.xlua_tointeger(L, 3);
                    int _path = LuaAPI.xlua_tointeger(L, 4);
                    float _offsetX = (float)LuaAPI.lua_tonumber(L, 5);
                    
                    NorvaBex.GameClient.Fish.FishBehaviour gen_ret = gen_to_be_invoked.CreateSingleFish( _fishType, _adjoin, _path, _offsetX );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to NorvaBex.GameClient.Fish.FishMgr.CreateSingleFish!");
            
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CreateGroupFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _fishType = LuaAPI.xlua_tointeger(L, 2);
                    int _adjoin = LuaAPI.xlua_tointeger(L, 3);
                    
                    gen_to_be_invoked.CreateGroupFish( _fishType, _adjoin );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CreateFormation(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _fishForm = LuaAPI.xlua_tointeger(L, 2);
                    
                    gen_to_be_invoked.CreateFormation( _fishForm );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CreateFormationFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _fishType = LuaAPI.xlua_tointeger(L, 2);
                    int _fishCount = LuaAPI.xlua_tointeger(L, 3);
                    NorvaBex.GameClient.Fish.PathFormationSub _pathFormationSub = (NorvaBex.GameClient.Fish.PathFormationSub)translator.GetObject(L, 4, typeof(NorvaBex.GameClient.Fish.PathFormationSub));
                    
                    NorvaBex.GameClient.Fish.FishBehaviour gen_ret = gen_to_be_invoked.CreateFormationFish( _fishType, _fishCount, _pathFormationSub );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_FishDie(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    FishDead _fishInfo = (FishDead)translator.GetObject(L, 2, typeof(FishDead));
                    
                    gen_to_be_invoked.FishDie( _fishInfo );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_FishDieByBomb(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
                var gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 3
                    && translator.Assignable<OnUseBomb>(L, 2)
                    && LuaAPI.lua_type(L, 3) == LuaTypes.LUA_TNUMBER)
                {
                    OnUseBomb onUseBomb = (OnUseBomb)translator.GetObject(L, 2, typeof(OnUseBomb));
                    int fishCurNum = LuaAPI.xlua_tointeger(L, 3);
                    
                    gen_to_be_invoked.FishDieByBomb( onUseBomb, fishCurNum );
                    
                    return 0;
                }
                if(gen_param_count == 2
                    && translator.Assignable<OnUseBomb>(L, 2))
                {
                    OnUseBomb onUseBomb = (OnUseBomb)translator.GetObject(L, 2, typeof(OnUseBomb));
                    
                    gen_to_be_invoked.FishDieByBomb( onUseBomb );
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to NorvaBex.GameClient.Fish.FishMgr.FishDieByBomb!");
            
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetBossFishDieAnimType(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    NorvaBex.GameClient.Fish.FishBehaviour _fish = (NorvaBex.GameClient.Fish.FishBehaviour)translator.GetObject(L, 2, typeof(NorvaBex.GameClient.Fish.FishBehaviour));
                    
                    int gen_ret = gen_to_be_invoked.GetBossFishDieAnimType( _fish );
                    LuaAPI.xlua_pushinteger(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_DieBySameBomb(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _bulletType = LuaAPI.xlua_tointeger(L, 2);
                    NorvaBex.GameClient.Fish.FishBehaviour fish = (NorvaBex.GameClient.Fish.FishBehaviour)translator.GetObject(L, 3, typeof(NorvaBex.GameClient.Fish.FishBehaviour));
                    long _playerId = LuaAPI.lua_toint64(L, 4);
                    
                    gen_to_be_invoked.DieBySameBomb( _bulletType, fish, _playerId );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetFrozen(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    bool _isFrozen = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.SetFrozen( _isFrozen );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetAllFishSpeed(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    float _speed = (float)LuaAPI.lua_tonumber(L, 2);
                    
                    gen_to_be_invoked.SetAllFishSpeed( _speed );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_FishTideCome(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    gen_to_be_invoked.FishTideCome(  );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_DespawnSingleFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    NorvaBex.GameClient.Fish.FishBehaviour _fish = (NorvaBex.GameClient.Fish.FishBehaviour)translator.GetObject(L, 2, typeof(NorvaBex.GameClient.Fish.FishBehaviour));
                    
                    gen_to_be_invoked.DespawnSingleFish( _fish );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_DespawnAllFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    gen_to_be_invoked.DespawnAllFish(  );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_DespawnAllFish2(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    gen_to_be_invoked.DespawnAllFish2(  );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetFishById(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _fishId = LuaAPI.xlua_tointeger(L, 2);
                    
                    NorvaBex.GameClient.Fish.FishBehaviour gen_ret = gen_to_be_invoked.GetFishById( _fishId );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetFishByObj(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    UnityEngine.GameObject fishObj = (UnityEngine.GameObject)translator.GetObject(L, 2, typeof(UnityEngine.GameObject));
                    
                    NorvaBex.GameClient.Fish.FishBehaviour gen_ret = gen_to_be_invoked.GetFishByObj( fishObj );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_GetFishOrder(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    NorvaBex.GameClient.Fish.FishType _fishType;translator.Get(L, 2, out _fishType);
                    
                    int gen_ret = gen_to_be_invoked.GetFishOrder( _fishType );
                    LuaAPI.xlua_pushinteger(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_UseSkill(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _skillType = LuaAPI.xlua_tointeger(L, 2);
                    UnityEngine.Vector3 _touchViewPoint;translator.Get(L, 3, out _touchViewPoint);
                    UnityEngine.Vector3 _touchScreenPoint;translator.Get(L, 4, out _touchScreenPoint);
                    int _skillId = LuaAPI.xlua_tointeger(L, 5);
                    
                    gen_to_be_invoked.UseSkill( _skillType, _touchViewPoint, _touchScreenPoint, _skillId );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ResetAutoAndSuoDing(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    gen_to_be_invoked.ResetAutoAndSuoDing(  );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_RectangleCollider(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    int _type = LuaAPI.xlua_tointeger(L, 2);
                    UnityEngine.Vector3 _playerViewPos;translator.Get(L, 3, out _playerViewPos);
                    UnityEngine.Vector3 _offset;translator.Get(L, 4, out _offset);
                    float _rate = (float)LuaAPI.lua_tonumber(L, 5);
                    
                        System.Collections.Generic.List<int> gen_ret = gen_to_be_invoked.RectangleCollider( _type, _playerViewPos, _offset, _rate );
                        translator.Push(L, gen_ret);
                    
                    
                    
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_CircleCollider(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    string _path = LuaAPI.lua_tostring(L, 2);
                    float _rate = (float)LuaAPI.lua_tonumber(L, 3);
                    
                    gen_to_be_invoked.CircleCollider( _path, _rate );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_ShanXingCoiilder(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
                var gen_param_count = LuaAPI.lua_gettop(L);
            
                if(gen_param_count == 5
                    && LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER
                    && translator.Assignable<UnityEngine.Vector3>(L, 3)
                    && translator.Assignable<UnityEngine.Vector3>(L, 4)
                    && (LuaAPI.lua_type(L, 5) == LuaTypes.LUA_TNUMBER || LuaAPI.lua_isint64(L, 5)))
                {
                    int _type = LuaAPI.xlua_tointeger(L, 2);
                    UnityEngine.Vector3 _playerViewPos;translator.Get(L, 3, out _playerViewPos);
                    UnityEngine.Vector3 _offset;translator.Get(L, 4, out _offset);
                    long fishId = LuaAPI.lua_toint64(L, 5);
                    
                    gen_to_be_invoked.ShanXingCoiilder( _type, _playerViewPos, _offset, fishId );
                    
                    return 0;
                }
                if(gen_param_count == 4
                    && LuaAPI.lua_type(L, 2) == LuaTypes.LUA_TNUMBER
                    && translator.Assignable<UnityEngine.Vector3>(L, 3)
                    && translator.Assignable<UnityEngine.Vector3>(L, 4))
                {
                    int _type = LuaAPI.xlua_tointeger(L, 2);
                    UnityEngine.Vector3 _playerViewPos;translator.Get(L, 3, out _playerViewPos);
                    UnityEngine.Vector3 _offset;translator.Get(L, 4, out _offset);
                    
                    gen_to_be_invoked.ShanXingCoiilder( _type, _playerViewPos, _offset );
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to NorvaBex.GameClient.Fish.FishMgr.ShanXingCoiilder!");
            
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SelectRateMaxFish(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    NorvaBex.GameClient.Fish.FishBehaviour gen_ret = gen_to_be_invoked.SelectRateMaxFish(  );
                    translator.Push(L, gen_ret);
                    return 1;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_NoSuoDing(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    
                    gen_to_be_invoked.NoSuoDing(  );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _m_SetSuoDing(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
            
            
                {
                    bool isSuoDing = LuaAPI.lua_toboolean(L, 2);
                    
                    gen_to_be_invoked.SetSuoDing( isSuoDing );
                    
                    
                    return 0;
                }
                
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
        }
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_isYuChaoCome(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.isYuChaoCome);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_isLock(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
                LuaAPI.lua_pushboolean(L, gen_to_be_invoked.isLock);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _g_get_temp(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
            
                translator.Push(L, gen_to_be_invoked.temp);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 1;
        }
        
        
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_isYuChaoCome(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.isYuChaoCome = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_isLock(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.isLock = LuaAPI.lua_toboolean(L, 2);
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int _s_set_temp(RealStatePtr L)
        {
            try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                NorvaBex.GameClient.Fish.FishMgr gen_to_be_invoked = (NorvaBex.GameClient.Fish.FishMgr)translator.FastGetCSObj(L, 1);
                gen_to_be_invoked.temp = (System.Collections.Generic.List<string>)translator.GetObject(L, 2, typeof(System.Collections.Generic.List<string>));
            } catch(System.Exception gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + gen_e);
            }
            return 0;
        }
    }
}
