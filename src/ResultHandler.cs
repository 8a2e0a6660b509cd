// ResultHandler outside a popup is the popups' own PopupBase.ResultHandler, so a method handed to
// a popup's clickOk as new ResultHandler(...) fits it (WaitMemberSlot).
global using ResultHandler = PopupBase.ResultHandler;
