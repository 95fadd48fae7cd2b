#!/usr/bin/env python3
# Stand-in for the desktop companion program, which is not in this tree: like its web view, it opens the
# user service's pages with a bearer token signed by the key the running user service wrote into its client
# config (clientConfig.json). It serves them on http://127.0.0.1:PORT (default 5190) for any browser, adding
# that token to each request it forwards. Run it as the user who runs the user service.
# Linked beside the program as TALMEVIO.PersonalPrint.Launcher it also stands in for the UI launcher: called
# with `<id> [bucket printer jobid]` it opens that page through the running proxy (port $PPM_COMPANION_PORT,
# default 5190) in $BROWSER (else xdg-open) and returns.
# Called with a custom-scheme URL (an OIDC sign-in callback, e.g. talmevio-ppm://oidc?code=..&state=..) it
# handles it as the companion's URL scheme does: posts it to the user service's api/user/authentication/oidc.
import asyncio, base64, hashlib, hmac, json, os, ssl, subprocess, sys, time, urllib.parse, urllib.request

CONFIG = os.path.join(
    os.environ.get("PPM_USER_DATA_DIR") or os.path.join(
        os.environ.get("XDG_CONFIG_HOME") or os.path.expanduser("~/.config"), "personal-print-manager"),
    "clientConfig.json")


def b64(data):
    return base64.urlsafe_b64encode(data).rstrip(b"=").decode()


def token():
    config = json.load(open(CONFIG))
    now = int(time.time())
    header = b64(json.dumps({"alg": "HS256", "typ": "JWT"}).encode())
    payload = b64(json.dumps({"iss": "UserServiceClient", "aud": "TALMEVIO.PersonalPrint.Service.User",
                              "name": os.environ.get("USER", "user"), "nbf": now, "exp": now + 300}).encode())
    signature = hmac.new(base64.b64decode(config["key"]), f"{header}.{payload}".encode(), hashlib.sha256).digest()
    return config["userServicePort"], f"{header}.{payload}.{b64(signature)}"


TLS = ssl.create_default_context()
TLS.check_hostname = False
TLS.verify_mode = ssl.CERT_NONE  # the user service's own self-signed certificate


async def pipe(reader, writer):
    try:
        while data := await reader.read(65536):
            writer.write(data)
            await writer.drain()
    except Exception:
        pass
    finally:
        writer.close()


async def handle(client_reader, client_writer):
    head = await client_reader.readuntil(b"\r\n\r\n")
    port, bearer = token()
    lines = [l for l in head.decode("latin1").split("\r\n") if l and not l.lower().startswith("authorization:")]
    lines = [f"Host: localhost:{port}" if l.lower().startswith("host:") else l for l in lines]
    if not any(l.lower().startswith("upgrade:") for l in lines):
        lines = [l for l in lines if not l.lower().startswith("connection:")] + ["Connection: close"]
    lines.insert(1, "Authorization: Bearer " + bearer)
    server_reader, server_writer = await asyncio.open_connection("localhost", port, ssl=TLS)
    server_writer.write(("\r\n".join(lines) + "\r\n\r\n").encode("latin1"))
    await server_writer.drain()
    await asyncio.gather(pipe(client_reader, server_writer), pipe(server_reader, client_writer))


PAGES = {"login": "/login", "dashboard": "/dashboard", "jobprompt": "/jobPrompt/{}/{}/{}",
         "jobdelegates": "/jobPrompt/{}/{}/{}", "localrelease": "/localRelease/{}/{}/{}"}


def launch(page, *args):
    path = PAGES[page].format(*(urllib.parse.quote(a, safe="") for a in args))
    url = f"http://127.0.0.1:{os.environ.get('PPM_COMPANION_PORT', '5190')}{path}"
    subprocess.Popen([os.environ.get("BROWSER") or "xdg-open", url])


def callback(url):
    port, bearer = token()
    request = urllib.request.Request(f"https://localhost:{port}/api/user/authentication/oidc", json.dumps({"url": url}).encode(),
                                     {"Authorization": "Bearer " + bearer, "Content-Type": "application/json"})
    urllib.request.urlopen(request, context=TLS).close()


async def main():
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 5190
    server = await asyncio.start_server(handle, "127.0.0.1", port)
    print(f"user service pages on http://127.0.0.1:{port}/dashboard", flush=True)
    await server.serve_forever()


if sys.argv[1:2] and sys.argv[1] in PAGES:
    launch(*sys.argv[1:])
elif sys.argv[1:2] and "://" in sys.argv[1]:
    callback(sys.argv[1])
else:
    asyncio.run(main())
