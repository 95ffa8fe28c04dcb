//What the user did on an account edit page.
public enum AccountEditAction { OK = 0, Save = OK, Cancel, Close, Delete, ShowBigTest }
