#!/usr/bin/env python3
# Stand-in for the desktop companion program, which is not in this tree: it opens the user service's pages
# with a bearer token signed by the key the running user service wrote into its client config.
# Prints "<url> <token>"; use the token as "Authorization: Bearer <token>" on the page request.
import base64, hashlib, hmac, json, os, sys, time

path = sys.argv[1] if len(sys.argv) > 1 else os.path.join(
    os.environ.get("PPM_USER_DATA_DIR") or os.path.join(
        os.environ.get("XDG_CONFIG_HOME") or os.path.expanduser("~/.config"), "personal-print-manager"),
    "clientConfig.json")
config = json.load(open(path))

def b64(data):
    return base64.urlsafe_b64encode(data).rstrip(b"=").decode()

header = b64(json.dumps({"alg": "HS256", "typ": "JWT"}).encode())
payload = b64(json.dumps({"iss": "UserServiceClient", "aud": "TALMEVIO.PersonalPrint.Service.User",
                          "unique_name": os.environ.get("USER", ""), "exp": int(time.time()) + 3600}).encode())
signature = b64(hmac.new(base64.b64decode(config["key"]), f"{header}.{payload}".encode(), hashlib.sha256).digest())
print(f"https://127.0.0.1:{config['userServicePort']} {header}.{payload}.{signature}")
